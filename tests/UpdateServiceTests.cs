using System.Threading.Tasks;
using Meldavik.Services;
using Velopack;
using Xunit;

namespace Meldavik.Tests;

public sealed class UpdateServiceTests
{
    [Fact]
    public async Task StartupCheckStaysSilentOnBuildThatIsNotInstalled()
    {
        // Program.Main's first step; UpdateManager refuses to start without it.
        VelopackApp.Build().Run();

        Assert.Null(await new UpdateService().CheckUpdateAsync());
    }
}

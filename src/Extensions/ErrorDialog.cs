using System;

namespace Meldavik.Extensions;

/// <summary>
/// Shows a failure in ErrorWindow: the message, a blank line, then the exception's full text.
/// </summary>
public static class ErrorDialog
{
    public static void Show(Exception exception, string message)
    {
        new ErrorWindow($"{message}{Environment.NewLine}{Environment.NewLine}{exception}").ShowDialog();
    }
}

namespace Meldavik.Models;

/// <summary>
/// Window bounds as PositionService writes them to position.json.
/// </summary>
public sealed class WindowPosition
{
    public double Width { get; set; }
    public double Height { get; set; }
    public double Left { get; set; }
    public double Top { get; set; }
    public bool Maximized { get; set; }
}

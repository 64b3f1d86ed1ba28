using System.Windows;

namespace Meldavik;

public sealed partial class ErrorWindow : Window
{
    /// <summary>
    /// Shows message in a read-only box that the user can copy.
    /// </summary>
    public ErrorWindow(string message)
    {
        InitializeComponent();
        ErrorTextBox.Text = message;
    }

    private void OnCopy(object sender, RoutedEventArgs e)
    {
        // Clipboard.SetText can throw if another process holds the clipboard.
        Clipboard.SetText(ErrorTextBox.Text);
    }

    private void OnClose(object sender, RoutedEventArgs e)
    {
        Close();
    }
}

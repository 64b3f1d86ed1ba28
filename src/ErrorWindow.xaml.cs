using System.Runtime.InteropServices;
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
        // Clipboard.SetText throws if another process holds the clipboard; the user is told and can
        // try again.
        try
        {
            Clipboard.SetText(ErrorTextBox.Text);
        }
        catch (ExternalException)
        {
            MessageBox.Show(this, "Не удалось скопировать: буфер обмена занят другой программой.", "Ошибка",
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }
    }

    private void OnClose(object sender, RoutedEventArgs e)
    {
        Close();
    }
}

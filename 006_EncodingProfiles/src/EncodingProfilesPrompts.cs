using System.Windows;
using System.Windows.Controls;

namespace EncodingProfiles
{
    /// <summary>
    /// The questions the profiles business logic asks the user: keep the unsaved quality, and a name.
    /// </summary>
    internal static class EncodingProfilesPrompts
    {
        private const string Caption = "Encoding profiles";

        internal static bool AskToSave()
        {
            return MessageBoxResult.Yes == MessageBox.Show("Do you want to save your current settings as a new quality?",
                Caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// asks for a name, proposing one; null when the user cancels.
        /// </summary>
        internal static string AskName(string proposed)
        {
            Window window = new Window();
            TextBox text = new TextBox();
            text.Text = proposed;
            text.Margin = new Thickness(8);
            Button ok = new Button();
            ok.Content = "OK";
            ok.IsDefault = true;
            ok.Width = 80;
            ok.Margin = new Thickness(8);
            ok.Click += delegate { window.DialogResult = true; };
            StackPanel panel = new StackPanel();
            panel.Children.Add(text);
            panel.Children.Add(ok);

            window.Title = Caption;
            window.Content = panel;
            window.MinWidth = 280;
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Loaded += delegate { text.Focus(); text.SelectAll(); };
            return (true == window.ShowDialog()) ? text.Text : null;
        }
    }
}

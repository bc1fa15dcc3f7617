using System.Windows;

namespace Common.ShowWindow
{
    /// <summary>
    /// A question with OK and Cancel: Show returns true for OK, false for Cancel or closing.
    /// </summary>
    public partial class UMessageBox
    {
        private UMessageBox(string title, string text)
        {
            InitializeComponent();
            Title = title;
            TxtMessage.Text = text;
        }

        public static bool? Show(string title, string text)
        {
            return new UMessageBox(title, text).ShowDialog();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}

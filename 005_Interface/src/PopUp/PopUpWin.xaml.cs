using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace PopUp
{
    /// <summary>
    /// A borderless pop-up with a logo, a title and a content area, and the helpers that style the
    /// elements put in it.
    /// </summary>
    public partial class PopUpWin : Window
    {
        private const string ResourcesUri = "pack://application:,,,/Dependencies;component/Resources/";

        public PopUpWin()
        {
            InitializeComponent();
        }

        private void PopUp_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        public void ClosePopUp(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// path is the image's path under Dependencies' Resources, such as "popUp/share.png".
        /// </summary>
        public void SetLogo(string path, int height, int width, Thickness margin)
        {
            Logo.Source = new BitmapImage(new Uri(ResourcesUri + path));
            Logo.Height = height;
            Logo.Width = width;
            Logo.Margin = margin;
        }

        public void SetTitle(string text, Thickness margin, int fontSize)
        {
            TitleText.Text = text;
            TitleText.Margin = margin;
            TitleText.FontSize = fontSize;
        }

        /// <summary>
        /// Shows content in the content area, which is at least width wide.
        /// </summary>
        public void SetContent(int width, StackPanel content)
        {
            ContentArea.MinWidth = width;
            ContentArea.Content = content;
        }

        public void SetDimensions(int height, int width)
        {
            Height = height;
            Width = width;
        }

        public StackPanel StackStyle(StackPanel stk, int height, int width)
        {
            stk.Height = height;
            stk.Width = width;
            return stk;
        }

        public TextBlock TextStyle(TextBlock txt, int fontSize, string text, Thickness margin, Brush foreground)
        {
            txt.FontFamily = new FontFamily("Tahoma");
            txt.FontSize = fontSize;
            txt.Text = text;
            txt.Margin = margin;
            txt.Foreground = foreground;
            return txt;
        }

        /// <summary>
        /// Fills the combo box with the items and selects the one at selectedIndex.
        /// </summary>
        public ComboBox ListBoxStyle(ComboBox cmb, string[] items, int selectedIndex, int height, int width, Thickness padding)
        {
            foreach (var item in items)
            {
                cmb.Items.Add(item);
            }
            cmb.SelectedIndex = selectedIndex;
            cmb.Height = height;
            cmb.Width = width;
            cmb.Padding = padding;
            return cmb;
        }

        public Border BorderStyle(Border border, Brush background, int height, int width, Thickness margin, HorizontalAlignment alignment, bool outlined)
        {
            border.Background = background;
            border.Height = height;
            border.Width = width;
            border.Margin = margin;
            border.HorizontalAlignment = alignment;
            if (outlined)
            {
                border.BorderBrush = Brushes.LightGray;
                border.BorderThickness = new Thickness(1);
            }
            return border;
        }

        /// <summary>
        /// Shows placeholder in the text box until it gets the focus.
        /// </summary>
        public TextBox InputTextStyle(TextBox input, Brush foreground, Brush background, string placeholder, int height, int width, Thickness padding)
        {
            input.Text = placeholder;
            input.Foreground = foreground;
            input.Background = background;
            input.BorderThickness = new Thickness(0);
            input.Height = height;
            input.Width = width;
            input.Padding = padding;
            input.GotFocus += (sender, e) =>
            {
                if (input.Text == placeholder)
                {
                    input.Text = "";
                    input.Foreground = Brushes.Black;
                }
            };
            return input;
        }

        /// <summary>
        /// An e-mail input: the button is enabled, and the message hidden, only while the text is
        /// a valid e-mail address.
        /// </summary>
        public TextBox InputTextStyle(TextBox input, Brush foreground, Brush background, string placeholder, int height, int width, Thickness padding, Button btn, TextBlock message)
        {
            InputTextStyle(input, foreground, background, placeholder, height, width, padding);
            input.TextChanged += (sender, e) =>
            {
                var valid = Regex.IsMatch(input.Text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
                btn.IsEnabled = valid;
                btn.Opacity = valid ? 1 : 0.5;
                message.Visibility = valid ? Visibility.Hidden : Visibility.Visible;
            };
            return input;
        }

        /// <summary>
        /// The button shows its text, after its image when imagePath (under Dependencies'
        /// Resources) is given.
        /// </summary>
        public Button ButtonStyle(Button btn, int height, int width, string text, string imagePath, Thickness margin, HorizontalAlignment alignment)
        {
            var content = new StackPanel { Orientation = Orientation.Horizontal };
            if (imagePath != null)
            {
                content.Children.Add(new Image
                {
                    Source = new BitmapImage(new Uri(ResourcesUri + imagePath)),
                    Height = height - 10,
                    Margin = new Thickness(0, 0, 5, 0)
                });
            }
            content.Children.Add(new TextBlock { Text = text, FontFamily = new FontFamily("Tahoma"), VerticalAlignment = VerticalAlignment.Center });
            btn.Content = content;
            btn.Height = height;
            btn.Width = width;
            btn.Margin = margin;
            btn.HorizontalAlignment = alignment;
            return btn;
        }
    }
}

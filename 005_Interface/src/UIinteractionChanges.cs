using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Interface
{
    /*
     * This class holds the main screen's reactions to the mouse: hover and leave, clicks on the
     * title bar, menu and action buttons, the search box and the check boxes of contacts and messages.
     */
    public class UIinteractionChanges
    {
        //Opacity of the buttons while they are not hovered
        private const double RestingOpacity = 0.5;
        private const double MenuRestingOpacity = 0.75;
        private const string SearchPlaceholder = "Search...";

        // ---------------------------------------------------------------------------------------  Title bar buttons
        public void MainBtnHover_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = 1;
        }

        public void MainBtnDefault_event(object sender, MouseEventArgs e, MainScreen win)
        {
            Button btn = (Button)sender;
            // A maximized window keeps Resize at full opacity, and an open menu keeps MenuBtn.
            if (btn.Name == "Resize" && win.WindowState == WindowState.Maximized ||
                btn.Name == "MenuBtn" && win.MenuListBorder.Visibility == Visibility.Visible)
            {
                return;
            }
            btn.Opacity = RestingOpacity;
        }

        public void MainBtnOn_event(object sender, RoutedEventArgs e, MainScreen win)
        {
            Button btn = (Button)sender;
            if (btn.Name == "MenuBtn")
            {
                win.MenuListBorder.Visibility = win.MenuListBorder.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            }
            else if (btn.Name == "Minimize")
            {
                win.WindowState = WindowState.Minimized;
            }
            else if (btn.Name == "Close")
            {
                win.Close();
            }
        }

        // ---------------------------------------------------------------------------------------  Menu list
        public void MenuBtnHover_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = 1;
        }

        public void MenuBtnDefault_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = MenuRestingOpacity;
        }

        public void MenuBtnOn_event(object sender, RoutedEventArgs e, MainScreen win)
        {
            win.MenuListBorder.Visibility = Visibility.Collapsed;
            win.MenuBtn.Opacity = RestingOpacity;
        }

        // ---------------------------------------------------------------------------------------  Categories
        public void MainMenuBtnHover_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = 1;
        }

        public void MainMenuBtnDefault_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = MenuRestingOpacity;
        }

        /// <summary>
        /// Only messages are recovered: every other category shows the "Not available yet" note
        /// under its button.
        /// </summary>
        public void MainMenuBtnOn_event(object sender, RoutedEventArgs e, MainScreen win)
        {
            Button btn = (Button)sender;
            if (btn.Name == "messages")
            {
                win.NoAvailableBorder.Visibility = Visibility.Collapsed;
                win.NoAvailableArrowBorder.Visibility = Visibility.Collapsed;
                return;
            }

            double center = btn.TranslatePoint(new Point(btn.ActualWidth / 2, 0), win.MainMenUniformGrid).X + win.MainMenUniformGrid.Margin.Left;
            win.NoAvailableBorder.HorizontalAlignment = HorizontalAlignment.Left;
            win.NoAvailableArrowBorder.HorizontalAlignment = HorizontalAlignment.Left;
            win.NoAvailableBorder.Margin = new Thickness(Math.Max(0, center - 60), 8, 0, 0);
            win.NoAvailableArrowBorder.Margin = new Thickness(center - 5, 0, 0, 0);
            win.NoAvailableBorder.Visibility = Visibility.Visible;
            win.NoAvailableArrowBorder.Visibility = Visibility.Visible;
        }

        // ---------------------------------------------------------------------------------------  Action panel
        public void ActinPanelBtnHover_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = 1;
        }

        public void ActinPanelBtnDefault_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = RestingOpacity;
        }

        /// <summary>
        /// msgOn switches its label and led between deleted messages only and all messages.
        /// </summary>
        public void ActinPanelBtnOn_event(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            if (btn.Name != "msgOn")
            {
                return;
            }
            StackPanel content = (StackPanel)btn.Content;
            TextBlock label = (TextBlock)content.Children[0];
            Border led = (Border)content.Children[1];
            if (label.Text == "Deleted only")
            {
                label.Text = "All messages";
                led.Background = Brushes.Gray;
            }
            else
            {
                label.Text = "Deleted only";
                led.Background = Brushes.LimeGreen;
            }
        }

        public void ActinPanelBtnTrial_event(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Export is available in the full version.\n\nPlease upgrade to export your messages.");
        }

        // ---------------------------------------------------------------------------------------  Search
        public void SearchBtnHover_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = 1;
        }

        public void SearchBtnDefault_event(object sender, MouseEventArgs e)
        {
            ((Button)sender).Opacity = RestingOpacity;
        }

        public void SearchBtnOn_event(object sender, RoutedEventArgs e)
        {
            ((Button)sender).Opacity = RestingOpacity;
        }

        public void SearchTxtMouseDown_event(object sender, MouseButtonEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            if (txt.Text == SearchPlaceholder)
            {
                txt.Text = "";
                txt.Foreground = Brushes.Black;
            }
        }

        public void SearchTxtLostFocus_event(object sender, RoutedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            if (txt.Text == "")
            {
                txt.Text = SearchPlaceholder;
                txt.Foreground = Brushes.Gray;
            }
        }

        // ---------------------------------------------------------------------------------------  Contacts and messages
        /// <summary>
        /// The list box inside the scroll viewer would keep the wheel; the viewer scrolls instead.
        /// </summary>
        public void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer viewer = (ScrollViewer)sender;
            viewer.ScrollToVerticalOffset(viewer.VerticalOffset - e.Delta / 3.0);
            e.Handled = true;
        }

        /// <summary>
        /// Shows the chosen contact's message panels and name. A message check box keeps its
        /// contact's box, and ContBox, in step.
        /// </summary>
        public void DisplayContactsBox_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e, ListBox listBox, StackPanel msgTable,
            List<StackPanel> msg, CheckBox contBox, TextBlock messageFrom)
        {
            DockPanel contact = listBox.SelectedItem as DockPanel;
            if (contact == null)
            {
                return;
            }
            messageFrom.Text = ((TextBlock)contact.Children[0]).Text;
            CheckBox contactBox = (CheckBox)contact.Children[1];

            msgTable.Children.Clear();
            foreach (StackPanel panel in msg)
            {
                panel.Tag = messageFrom.Text;
                CheckBox msgBox = MessageCheckBox(panel);
                // Tag marks a check box whose handler is attached already.
                if (msgBox.Tag == null)
                {
                    msgBox.Tag = contact;
                    msgBox.Click += (sender2, e2) =>
                    {
                        int checkedCount = msg.Count(m => MessageCheckBox(m).IsChecked == true);
                        contactBox.IsChecked = checkedCount == msg.Count ? true : checkedCount == 0 ? (bool?)false : null;
                        CheckContactsThirdState(listBox, contBox);
                    };
                }
                msgTable.Children.Add(panel);
            }
        }

        /// <summary>
        /// A contact's check box checks or unchecks all its messages.
        /// </summary>
        public void CheckThirdStateBoxContMsg(object sender, RoutedEventArgs e, CheckBox contBox, ListBox listBox, List<StackPanel>[] msg, List<DockPanel> contacts)
        {
            CheckBox contactBox = (CheckBox)sender;
            int index = contacts.IndexOf((DockPanel)contactBox.Parent);
            CheckMessages(contacts[index], msg[index], contactBox.IsChecked == true);
            CheckContactsThirdState(listBox, contBox);
        }

        /// <summary>
        /// ContBox checks or unchecks every listed contact with its messages; from the third state
        /// a click unchecks.
        /// </summary>
        public void CheckLeftScrollView(object sender, RoutedEventArgs e, ListBox listBox, List<DockPanel> contacts, List<StackPanel>[] msg)
        {
            CheckBox contBox = (CheckBox)sender;
            if (contBox.IsChecked == null)
            {
                contBox.IsChecked = false;
            }
            foreach (DockPanel contact in listBox.Items)
            {
                ((CheckBox)contact.Children[1]).IsChecked = contBox.IsChecked;
                CheckMessages(contact, msg[contacts.IndexOf(contact)], contBox.IsChecked == true);
            }
        }

        /// <summary>
        /// ContBox is checked when every listed contact is, unchecked when none is, else in its
        /// third state.
        /// </summary>
        public void CheckContactsThirdState(ListBox listBox, CheckBox contBox)
        {
            List<bool?> states = listBox.Items.OfType<DockPanel>().Select(c => ((CheckBox)c.Children[1]).IsChecked).ToList();
            if (states.Count > 0 && states.All(s => s == true))
            {
                contBox.IsChecked = true;
            }
            else if (states.All(s => s == false))
            {
                contBox.IsChecked = false;
            }
            else
            {
                contBox.IsChecked = null;
            }
        }

        /// <summary>
        /// Sets the check boxes of a contact's messages; each message keeps its contact's name in
        /// Tag for the export.
        /// </summary>
        private static void CheckMessages(DockPanel contact, List<StackPanel> msg, bool isChecked)
        {
            foreach (StackPanel panel in msg)
            {
                panel.Tag = ((TextBlock)contact.Children[0]).Text;
                MessageCheckBox(panel).IsChecked = isChecked;
            }
        }

        /// <summary>
        /// A message panel holds its date, then a border whose panel starts with the check box.
        /// </summary>
        public static CheckBox MessageCheckBox(StackPanel panel)
        {
            return (CheckBox)((StackPanel)((Border)panel.Children[1]).Child).Children[0];
        }

        // ---------------------------------------------------------------------------------------  Trial
        public StackPanel TrialWarningDisplay(StackPanel panel, int deleted, int total)
        {
            TextBlock warning = new TextBlock();
            warning.FontFamily = new FontFamily("Tahoma");
            warning.TextWrapping = TextWrapping.Wrap;
            warning.Foreground = Brushes.Red;
            warning.Text = "Trial version: " + deleted + " deleted of " + total +
                           " messages were found. Upgrade to the full version to see and export them all.";
            panel.Children.Add(warning);
            return panel;
        }
    }
}

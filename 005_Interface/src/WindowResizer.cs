using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;

namespace Interface
{
    /*
     * Resizes and drags the borderless main screen from the edge rectangles of its view, and keeps
     * the widths of the messages and search results in step with the window.
     */
    public class WindowResizer
    {
        private const int WmSysCommand = 0x112;
        private const int ScSize = 0xF000;

        private readonly Window _window;

        //The edge rectangles of the view and the side Windows resizes from (WMSZ_* values)
        private readonly Dictionary<string, int> _edges = new Dictionary<string, int>
        {
            { "left", 1 }, { "right", 2 }, { "top", 3 }, { "topLeft", 4 },
            { "topRight", 5 }, { "bottom", 6 }, { "bottomLeft", 7 }, { "bottomRight", 8 }
        };

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public WindowResizer(Window window)
        {
            _window = window;
        }

        /// <summary>
        /// Lets Windows resize the window from the edge that was pressed, then fits the messages
        /// and search results to the new width.
        /// </summary>
        public void resizeWindow(object sender, List<StackPanel>[] msg, ScrollViewer viewer)
        {
            Rectangle edge = (Rectangle)sender;
            IntPtr handle = new WindowInteropHelper(_window).Handle;
            SendMessage(handle, WmSysCommand, (IntPtr)(ScSize + _edges[edge.Name]), IntPtr.Zero);
            SmsResize(msg, viewer);
        }

        public void displayResizeCursor(object sender)
        {
            switch (((Rectangle)sender).Name)
            {
                case "left":
                case "right":
                    _window.Cursor = Cursors.SizeWE;
                    break;
                case "top":
                case "bottom":
                    _window.Cursor = Cursors.SizeNS;
                    break;
                case "topLeft":
                case "bottomRight":
                    _window.Cursor = Cursors.SizeNWSE;
                    break;
                default:
                    _window.Cursor = Cursors.SizeNESW;
                    break;
            }
        }

        public void resetCursor()
        {
            _window.Cursor = Cursors.Arrow;
        }

        public void dragWindow()
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                _window.DragMove();
            }
        }

        /// <summary>
        /// Message texts take half the width less 200, as SetMsgDisp sets them; the text column of
        /// the search results the width less 550, as SetTableForSearch does.
        /// </summary>
        public void SmsResize(List<StackPanel>[] msg, ScrollViewer viewer)
        {
            _window.UpdateLayout();
            double width = _window.ActualWidth;
            foreach (List<StackPanel> panels in msg)
            {
                if (panels == null)
                {
                    continue;
                }
                foreach (StackPanel panel in panels)
                {
                    StackPanel borderPanel = (StackPanel)((Border)panel.Children[1]).Child;
                    ((TextBlock)borderPanel.Children[2]).Width = width / 2 - 200;
                }
            }

            foreach (StackPanel row in ((StackPanel)viewer.Content).Children)
            {
                ((TextBlock)row.Children[4]).Width = width - 550;
            }
        }
    }
}

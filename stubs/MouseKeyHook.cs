// Stand-in for MouseKeyHook (Gma.System.MouseKeyHook): Windows' global mouse hooks don't exist here,
// so the buttons pressed and released over this program's own windows are raised instead, as an
// Application message filter sees them.
using System.Windows.Forms;

namespace Gma.System.MouseKeyHook
{
    public interface IKeyboardMouseEvents
    {
        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseUp;
    }

    public static class Hook
    {
        public static IKeyboardMouseEvents GlobalEvents()
        {
            var events = new ApplicationMouseEvents();
            Application.AddMessageFilter(events);
            return events;
        }
    }

    internal class ApplicationMouseEvents : IKeyboardMouseEvents, IMessageFilter
    {
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;

        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x201: Raise(MouseDown, MouseButtons.Left); break;   // WM_LBUTTONDOWN
                case 0x202: Raise(MouseUp, MouseButtons.Left); break;     // WM_LBUTTONUP
                case 0x204: Raise(MouseDown, MouseButtons.Right); break;  // WM_RBUTTONDOWN
                case 0x205: Raise(MouseUp, MouseButtons.Right); break;    // WM_RBUTTONUP
                case 0x207: Raise(MouseDown, MouseButtons.Middle); break; // WM_MBUTTONDOWN
                case 0x208: Raise(MouseUp, MouseButtons.Middle); break;   // WM_MBUTTONUP
            }
            return false;
        }

        private void Raise(MouseEventHandler handler, MouseButtons button)
        {
            handler?.Invoke(this, new MouseEventArgs(button, 1, Cursor.Position.X, Cursor.Position.Y, 0));
        }
    }
}

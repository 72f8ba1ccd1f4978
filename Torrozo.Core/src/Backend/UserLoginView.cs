/*
 * The backend views of the RT window by name. Modules register their views here; the window
 * shows each under its name.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torrozo.Core.Backend
{
    public static class UserLoginView
    {
        public static Dictionary<string, Control> Views { get; } = new Dictionary<string, Control>();

        public static void AddCustomView(string name, Control view)
        {
            Views[name] = view;
        }
    }
}

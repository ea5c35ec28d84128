// Stand-in for the on-screen keyboard, whose program can't be had here: only its type is named.
using System.Windows.Forms;

namespace ScreenKeyboard
{
    public class ScreenKeyboard : Form
    {
    }
}

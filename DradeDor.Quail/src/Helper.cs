/*
 * The hidden form Engine creates beside the designer window and names "QuailUtility"; the designer
 * owns it, so it keeps the forms' order. It has no members of its own.
 */
using System.Windows.Forms;

namespace DradeDor.Quail
{
    public class Helper : Form
    {
    }
}

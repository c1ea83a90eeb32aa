/*
 * Defines an empty public class whose parameterless constructor does nothing.
 */
using System.Windows.Forms;

namespace Scatto
{
    public class tbutton
    {
        public tbutton()
        {
        }
    }
}

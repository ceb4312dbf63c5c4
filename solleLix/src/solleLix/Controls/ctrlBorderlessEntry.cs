/*
 * Entry subclass adding no members, giving a type distinct from plain Entry.
 */
using Xamarin.Forms;

namespace solleLix.Controls
{
    public class ctrlBorderlessEntry : Entry
    {
        public ctrlBorderlessEntry()
        {

        }

    }
}

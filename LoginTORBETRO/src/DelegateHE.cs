/*
 * Delegate signatures for no-argument, single-string and string-to-HtmlElement callbacks.
 */
using System.Windows.Forms;

namespace LoginTORBETRO
{
     public delegate void DelegateVoid();
     public delegate void DelegateVoidString(string text);
     public delegate HtmlElement DelHEStr(string id); 
}

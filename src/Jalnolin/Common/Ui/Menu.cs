/*
 * A plain MenuBehaviour that adds nothing, usable as a generic panel that opens and closes.
 */
namespace Jalnolin.Common.Ui
{
    public class Menu : MenuBehaviour
    {
        
    }


}

/*
 * Declares an empty class marked with the Converters designer category; its constructor does
 * nothing.
 */
namespace Manhattan_Control_Panel
{
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;

    [DesignerCategory("Converters")]
    public class ClassDesignerConverters
    {
        public ClassDesignerConverters()
        {
        }
    }
}

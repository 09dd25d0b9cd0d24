/*
 * Mouse-drag behavior exposing its attached element as a Rectangle; the cast throws for other
 * element types.
 */
using System.Windows.Shapes;
using Microsoft.Expression.Interactivity.Layout;

namespace WindowPositionRestore
{
    internal class MouseDragElementBehaviorEx : MouseDragElementBehavior
    {
        public Rectangle Rect
        {
            get { return (Rectangle)AssociatedObject; }
        }
    }
}

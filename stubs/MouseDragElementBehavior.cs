// Stand-in for Microsoft.Expression.Interactivity.Layout.MouseDragElementBehavior
// (Microsoft.Expression.Interactions.dll, which no registry here serves). Only what
// MouseDragElementBehaviorEx and MainWindow use: drag the element with the left mouse button,
// X and Y are its top-left in its parent, and DragBegun, Dragging and DragFinished are raised.
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Microsoft.Expression.Interactivity.Layout
{
    public class MouseDragElementBehavior : Behavior<FrameworkElement>
    {
        public event MouseEventHandler DragBegun;
        public event MouseEventHandler Dragging;
        public event MouseEventHandler DragFinished;

        /// <summary>
        /// X and Y are plain properties here, measured from the parent, so setting them moves
        /// nothing. In the Blend library, setting them moves the element, and they are measured
        /// from the root element.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }

        private Point _start;
        private Point _origin;
        private TranslateTransform _move;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftButtonDown;
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftButtonDown;
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.MouseLeftButtonUp -= OnMouseLeftButtonUp;
            base.OnDetaching();
        }

        private UIElement Parent
        {
            get { return (UIElement)VisualTreeHelper.GetParent(AssociatedObject); }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _move = new TranslateTransform();
            AssociatedObject.RenderTransform = _move;
            _start = e.GetPosition(Parent);
            _origin = AssociatedObject.TranslatePoint(new Point(0, 0), Parent);
            X = _origin.X;
            Y = _origin.Y;
            AssociatedObject.CaptureMouse();
            DragBegun?.Invoke(this, e);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!AssociatedObject.IsMouseCaptured)
            {
                return;
            }
            Vector delta = e.GetPosition(Parent) - _start;
            _move.X = delta.X;
            _move.Y = delta.Y;
            X = _origin.X + delta.X;
            Y = _origin.Y + delta.Y;
            Dragging?.Invoke(this, e);
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!AssociatedObject.IsMouseCaptured)
            {
                return;
            }
            AssociatedObject.ReleaseMouseCapture();
            DragFinished?.Invoke(this, e);
        }
    }
}

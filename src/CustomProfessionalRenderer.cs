/*
 * Draws selected menu items whose names contain the pin or history marker with a highlighted
 * background, a border and a pin or unpin icon in a strip at the item's right edge. Other selected
 * items are drawn by the standard professional renderer, and unselected items get only a light
 * outline. The icon changes to its "50" variant when the cursor's X, offset by the menu window's
 * left and top, reaches the strip. Icons are read from embedded resources on first use and kept in
 * fields. Buttons are drawn two pixels inside their content area, filled when selected and
 * outlined otherwise.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace WindowPositionRestore
{
    internal class CustomProfessionalRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Icon cache: each field stays null until the matching icon is first drawn, and is then
        /// reused on every later paint.
        /// </summary>
        private Image _imgPin;
        private Image _imgUnPin;
        private Image _imgPin50;
        private Image _imgUnPin50;

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Selected)
            {
                // The window rectangle of TaskBarComponent._menuHandle is read so that the
                // cursor's screen position can be shifted by its left and top before it is
                // compared with the icon strip's X.
                var windowRect = new StRes();
                DllIM.GetWindowRect(TaskBarComponent._menuHandle, ref windowRect);

                var pt = Cursor.Position;
                pt.X -= windowRect.left;
                pt.Y -= windowRect.top;

                if (e.Item.Name.Contains(CommonCls.CONST_PRE_XML_PIN))
                {
                    // The icon strip is cut from the right end of the content area: with content
                    // X=2, width 200 and CONST_PIN_SIZE of 16, rectImg becomes 184 wide and the
                    // strip is at X=186, 16 wide.
                    var rectImg = e.Item.ContentRectangle;
                    rectImg.Width -= CommonCls.CONST_PIN_SIZE;
                    var rect = rectImg;
                    rect.Location = new Point(rect.X + rectImg.Width, rect.Y);
                    rect.Width = CommonCls.CONST_PIN_SIZE;

                    // The whole content area is filled and then outlined, so the icon is drawn on
                    // top of the highlight.
                    using (Brush brushBackGround = new SolidBrush(ProfessionalColors.MenuItemSelectedGradientBegin))
                    {
                        e.Graphics.FillRectangle(brushBackGround, e.Item.ContentRectangle);
                    }

                    // A cursor at or right of the strip's left edge selects the "50" image;
                    // otherwise the plain unpin image is used.
                    if (pt.X >= rect.Location.X)
                    {
                        if (_imgUnPin50 == null)
                        {
                            // The resource is loaded only on the first draw that needs it; later
                            // draws reuse the cached image.
                            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WindowPositionRestore.Resource.unpina50.png");
                            _imgUnPin50 = Image.FromStream(stream);
                        }

                        e.Graphics.DrawImage(_imgUnPin50, rect);
                    }
                    else
                    {
                        if (_imgUnPin == null)
                        {
                            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WindowPositionRestore.Resource.unpina.png");
                            _imgUnPin = Image.FromStream(stream);
                        }

                        e.Graphics.DrawImage(_imgUnPin, rect);
                    }

                    using (var pen = new Pen(ProfessionalColors.MenuItemBorder))
                    {
                        e.Graphics.DrawRectangle(pen, e.Item.ContentRectangle);
                    }
                }
                else if (e.Item.Name.Contains(CommonCls.CONST_PRE_XML_HISTORY) && TaskBarComponent._menuXMLPinCnt < CommonCls.CONST_XML_PIN_MAX)
                {
                    // Reached only for history items while TaskBarComponent._menuXMLPinCnt is
                    // below CONST_XML_PIN_MAX; once that limit is reached, history items fall to
                    // the base renderer and show no pin icon.
                    var rectImg = e.Item.ContentRectangle;
                    rectImg.Width -= CommonCls.CONST_PIN_SIZE;
                    var rect = rectImg;
                    rect.Location = new Point(rect.X + rectImg.Width, rect.Y);
                    rect.Width = CommonCls.CONST_PIN_SIZE;

                    using (Brush brushBackGround = new SolidBrush(ProfessionalColors.MenuItemSelectedGradientBegin))
                    {
                        e.Graphics.FillRectangle(brushBackGround, e.Item.ContentRectangle);
                    }

                    if (pt.X >= rect.Location.X)
                    {
                        if (_imgPin50 == null)
                        {
                            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WindowPositionRestore.Resource.pina50.png");
                            _imgPin50 = Image.FromStream(stream);
                        }

                        e.Graphics.DrawImage(_imgPin50, rect);
                    }
                    else
                    {
                        if (_imgPin == null)
                        {
                            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WindowPositionRestore.Resource.pina.png");
                            _imgPin = Image.FromStream(stream);
                        }

                        e.Graphics.DrawImage(_imgPin, rect);
                    }

                    using (var pen = new Pen(ProfessionalColors.MenuItemBorder))
                    {
                        e.Graphics.DrawRectangle(pen, e.Item.ContentRectangle);
                    }
                }
                else
                {
                    // Selected items with neither marker, and history items at the pin limit, get
                    // the default professional highlight.
                    base.OnRenderMenuItemBackground(e);
                }
            }
            else
            {
                // Unselected items of every kind get only a light outline, with no background
                // fill.
                using (var pen = new Pen(ProfessionalColors.SeparatorLight))
                {
                    e.Graphics.DrawRectangle(pen, e.Item.ContentRectangle);
                }
            }
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            var rc = e.Item.ContentRectangle;
            // The inflate by -2 moves each edge in by two pixels: a 20x20 area at (0,0) becomes
            // 16x16 at (2,2).
            rc = Rectangle.Inflate(rc, -2, -2);

            if (e.Item.Selected)
            {
                using (Brush br = new SolidBrush(ProfessionalColors.SeparatorLight))
                {
                    e.Graphics.FillRectangle(br, rc);
                }
            }
            else
            {
                using (var pen = new Pen(ProfessionalColors.SeparatorLight))
                {
                    e.Graphics.DrawRectangle(pen, rc);
                }
            }
        }
    }
}

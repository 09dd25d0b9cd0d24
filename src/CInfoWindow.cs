/*
 * Holds one window's saved state for binding and XML storage, with change notifications for the
 * UI. The outer rectangle is the stored value. The InnerWin_ properties present it minus a border
 * of BorderSize pixels on the left, right and bottom, with the top unchanged, and SetPosition and
 * SetEditPosition convert back. Members marked XmlIgnore (handle, process IDs, inner values,
 * selection) are left out of serialization. A loaded item therefore carries only the rectangle,
 * title, program, flags, command line, wait, order and border.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace WindowPositionRestore
{
    public class CInfoWindow : INotifyPropertyChanged
    {
        /// <summary>
        /// Edited edge by edge by the Rect and InnerWin_ setters rather than replaced.
        /// </summary>
        private StRes _Rect;
        private UInt32 _ParentProcessID;
        private IntPtr _Hwnd;
        private UInt32 _ProcessID;
        private System.String _WindowTitle;
        private System.String _ProgramName;
        private Boolean _AliveFlag;
        private Boolean _Iconic;
        private System.String _CommandLine;
        private Boolean _IsExecute;
        private Boolean _IsFullScreen;
        private int _WaitMsec;
        private int _ExecOrder;
        private int _BorderSize;


        /// <summary>
        /// Copies only the edges that differ and raises notifications for the derived InnerWin_
        /// values, never for Rect itself. E.g. changing only right raises just InnerWin_width,
        /// while changing top raises InnerWin_top and InnerWin_height.
        /// </summary>
        public StRes Rect
        {
            get
            {
                return _Rect;
            }
            set
            {
                var isHeightChanged = false;
                var isWidthChanged = false;
                var recvRect = value;
                if (_Rect.left != recvRect.left)
                {
                    _Rect.left = recvRect.left;
                    RaisePropertyChanged("InnerWin_left");
                    isWidthChanged = true;
                }
                if (_Rect.top != recvRect.top)
                {
                    _Rect.top = recvRect.top;
                    RaisePropertyChanged("InnerWin_top");
                    RaisePropertyChanged("InnerWin_height");
                    isHeightChanged = true;
                }
                if (_Rect.right != recvRect.right)
                {
                    _Rect.right = recvRect.right;
                    isWidthChanged = true;
                }
                if (_Rect.bottom != recvRect.bottom)
                {
                    _Rect.bottom = recvRect.bottom;
                    isHeightChanged = true;
                }
                // Width and height notifications wait until all four edges are copied, so bindings
                // read the final rectangle.
                if (isWidthChanged)
                {
                    RaisePropertyChanged("InnerWin_width");
                }
                if (isHeightChanged)
                {
                    RaisePropertyChanged("InnerWin_height");
                }
            }
        }
        [XmlIgnore]
        public int InnerWin_left
        {
            // E.g. Rect (100,50,900,650) with BorderSize 7 gives InnerWin_left 107, InnerWin_top
            // 50, InnerWin_width 786 and InnerWin_height 593.
            get => _Rect.left + BorderSize;
            // Moves only the left edge while the right edge stays, so the outer width changes by
            // the same amount. None of the InnerWin_ setters raise notifications.
            set
            {
                if (_Rect.left != value - BorderSize)
                {
                    _Rect.left = value - BorderSize;
                }
            }
        }
        [XmlIgnore]
        public int InnerWin_top
        {
            get => _Rect.top;
            set
            {
                if (_Rect.top != value)
                {
                    _Rect.top = value;
                }
            }
        }
        [XmlIgnore]
        public int InnerWin_width
        {
            get
            {
                // Clamped at zero, so a rectangle narrower than two borders reads as width 0.
                var ret = (_Rect.right - _Rect.left) - (BorderSize * 2);
                if (ret <= 0)
                {
                    return 0;
                }
                return ret;
            }
            set
            {
                if ((_Rect.right - _Rect.left) != value + (BorderSize * 2))
                {
                    // Negative values are ignored. Otherwise the left edge stays and right becomes
                    // left + value + 2 × BorderSize.
                    if (value >= 0)
                    {
                        _Rect.right = _Rect.left + value + (BorderSize * 2);
                    }
                }
            }
        }
        [XmlIgnore]
        public int InnerWin_height
        {
            get
            {
                // Only one border is subtracted, matching the setter and SetEditPosition, which
                // add a single border below the inner area.
                var ret = (_Rect.bottom - _Rect.top) - BorderSize;
                if (ret <= 0)
                {
                    return 0;
                }
                return ret;
            }
            set
            {
                if ((_Rect.bottom - _Rect.top) != value + BorderSize)
                {
                    if (value >= 0)
                    {
                        _Rect.bottom = _Rect.top + value + BorderSize;
                    }
                }
            }
        }

        [XmlIgnore]
        public uint ParentProcessID
        {
            get
            {
                return _ParentProcessID;
            }
            set
            {
                if (_ParentProcessID != value)
                {
                    _ParentProcessID = value;
                    RaisePropertyChanged();
                }
            }
        }

        [XmlIgnore]
        public IntPtr Hwnd
        {
            get
            {
                return _Hwnd;
            }
            set
            {
                if (_Hwnd != value)
                {
                    _Hwnd = value;
                    RaisePropertyChanged();
                }
            }
        }

        [XmlIgnore]
        public uint ProcessID
        {
            get
            {
                return _ProcessID;
            }
            set
            {
                if (_ProcessID != value)
                {
                    _ProcessID = value;
                    RaisePropertyChanged();
                }
            }
        }

        public System.String WindowTitle
        {
            get
            {
                return _WindowTitle;
            }
            set
            {
                if (_WindowTitle != value)
                {
                    _WindowTitle = value;
                    RaisePropertyChanged();
                }
            }
        }

        public System.String ProgramName
        {
            get
            {
                return _ProgramName;
            }
            set
            {
                if (_ProgramName != value)
                {
                    _ProgramName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Boolean AliveFlag
        {
            get
            {
                return _AliveFlag;
            }
            set
            {
                if (_AliveFlag != value)
                {
                    // Unlike the other setters, this one raises no notification.
                    _AliveFlag = value;
                }
            }
        }

        public Boolean Iconic
        {
            get
            {
                return _Iconic;
            }
            set
            {
                if (_Iconic != value)
                {
                    _Iconic = value;
                    RaisePropertyChanged();
                }
            }
        }

        public System.String CommandLine
        {
            get
            {
                return _CommandLine;
            }
            set
            {
                if (_CommandLine != value)
                {
                    // The value is compared untrimmed but stored trimmed, so assigning " a " over
                    // "a" still stores "a" and raises a notification.
                    _CommandLine = value.Trim();
                    RaisePropertyChanged();
                }
            }
        }

        public Boolean IsExecute
        {
            get
            {
                return _IsExecute;
            }
            set
            {
                if (_IsExecute != value)
                {
                    _IsExecute = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Boolean IsFullScreen
        {
            get
            {
                return _IsFullScreen;
            }
            set
            {
                if (_IsFullScreen != value)
                {
                    _IsFullScreen = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int WaitMsec
        {
            get
            {
                return _WaitMsec;
            }
            set
            {
                if (_WaitMsec != value)
                {
                    _WaitMsec = value;
                    RaisePropertyChanged();
                }
            }
        }

        public int ExecOrder
        {
            get
            {
                return _ExecOrder;
            }
            set
            {
                if (_ExecOrder != value)
                {
                    _ExecOrder = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// Selection state raises no notification and is not stored.
        /// </summary>
        [XmlIgnore]
        public Boolean IsSelected { get; set; }

        public int BorderSize
        {
            get
            {
                return _BorderSize;
            }
            set
            {
                if (_BorderSize != value)
                {
                    _BorderSize = value;
                    RaisePropertyChanged();
                }
            }
        }
        /// <summary>
        /// XmlSerializer creates instances through this constructor, so every field starts at its
        /// default.
        /// </summary>
        public CInfoWindow()
        {
        }
        /// <summary>
        /// Assignments go through the setters, so CommandLine is trimmed here too. AliveFlag starts
        /// true and WaitMsec 0, while IsExecute and ExecOrder keep their defaults.
        /// </summary>
        public CInfoWindow(StRes pRect, uint pPID, uint pPPID, String pWindowTitle, String pProgramName, IntPtr phWnd,
            Boolean iconic, String command, Boolean bFullScreen, int borderSize)
        {
            Rect = pRect;
            ProcessID = pPID;
            ParentProcessID = pPPID;
            WindowTitle = pWindowTitle;
            ProgramName = pProgramName;
            Hwnd = phWnd;
            AliveFlag = true;
            Iconic = iconic;
            CommandLine = command;
            IsFullScreen = bFullScreen;
            WaitMsec = 0;
            BorderSize = borderSize;
        }
        /// <summary>
        /// Moves the window but keeps its outer size: with BorderSize 7 and Rect (100,50,900,650),
        /// SetPosition(207,80) gives (200,80,1000,680).
        /// </summary>
        public void SetPosition(int innerWin_left, int innerWin_top)
        {
            StRes hopeRect = new StRes();
            var width = Rect.right - Rect.left;
            var height = Rect.bottom - Rect.top;
            hopeRect.left = innerWin_left - BorderSize;
            hopeRect.top = innerWin_top;
            hopeRect.right = hopeRect.left + width;
            hopeRect.bottom = hopeRect.top + height;
            Rect = hopeRect;
        }
        public void SetEditPosition(
            int innerWin_left, 
            int innerWin_top, 
            int innerWin_width, 
            int innerWin_height, 
            int borderSize)
        {
            // Inverse of the InnerWin_ getters: inner values (107,50,786,593) with border 7 give
            // outer (100,50,900,650), so the round trip is exact.
            StRes hopeRect = new StRes
            {
                left = innerWin_left - borderSize,
                top = innerWin_top,
                right = innerWin_left + innerWin_width + borderSize,
                bottom = innerWin_top + innerWin_height + borderSize
            };
            // BorderSize is set before Rect, so bindings recalculated by Rect's notifications
            // already use the new border.
            BorderSize = borderSize;
            Rect = hopeRect;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers omit the argument, and CallerMemberName fills in the calling property's name.
        /// </summary>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying to a local first means the null check and the call use the same handler
            // list.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 自分自身をクローンさせて返して送るよ。
        /// </summary>
        public CInfoWindow Clone()
        {
            // MemberwiseClone is shallow: the copy starts with the same PropertyChanged
            // subscribers and shares its reference fields.
            return (CInfoWindow)MemberwiseClone();
        }
    }
}

using System;
using System.Drawing;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess1;


namespace Selmetra.Thermography.IRImage {
    /// <summary>
    /// Visible-light sensor field of view over an IRImageBase. Each call fetches the ControlImage
    /// afresh from _image, so results follow the image's current PIP mode and parallax state.
    /// </summary>
    internal sealed class VLSensorFOV : SensorFOV
    {
        // protected members
        protected IRImageBase _image;
        protected IRMovieObjectBase _movie;

        public VLSensorFOV(IRImageBase image) { _image = image; }

        public VLSensorFOV(IRMovieObjectBase movie) { _movie = movie; }


        #region Public Methods
        // IsFOVAdjustable
        // Returns True if FOV adjustment is supported.
        public override bool IsFOVAdjustable() {

            ControlImage controlImage = _image.GetControlImageObj();
            if (null != controlImage) {
                bool isSupported = controlImage.IsFOVAdjustmentSupported();
                // KeepAlive holds this instance reachable until the native-backed call has
                // returned.
                GC.KeepAlive(this);
                return isSupported;
            }

            GC.KeepAlive(this);
            return false;
        }
        
        // GetSensorLocation
        // Returns the visual sensor field of view configured with 
        // the current parallax offsets of the ControlImage instance
        public override Rectangle GetSensorLocation() {
           
            Rectangle rect;
             
            ControlImage controlImage = _image.GetControlImageObj();
            bool pipMode = _image.GetPIPMode();

            short y = 0;
            short adj = 0;

            // Offsets stay at zero when adjustment is unsupported, so the rectangle is then the
            // unshifted field of view.
            if (IsFOVAdjustable()) {
                adj = controlImage.GetXParallaxOffset(pipMode);
                y = controlImage.GetYParallaxOffset(pipMode);
            }
            
            // When the image has no ControlImage, an empty rectangle is returned.
            rect = (null != controlImage) ? controlImage.GetSensorFOVRectForDesktop(pipMode, adj, y) : Rectangle.Empty;
  
            
            GC.KeepAlive(this);
            return rect;
        }

        // ZeroAdjustment
        // Adjust both parallax properties simultaneously
        public override int ZeroAdjustment(Point zeroPoint) {

            ControlImage controlImage = _image.GetControlImageObj();
         
            // With no ControlImage, -1 is returned to signal that nothing was adjusted.
            if (null != controlImage) {
                int result = controlImage.ZeroAdjustment(zeroPoint);
                GC.KeepAlive(this);
                return result;
            }

            GC.KeepAlive(this);
            return -1;
        }


        //  GetCurrentOffset
        // Return the VL parallax offsets to the caller.
        public override Point GetCurrentOffset() {

            ControlImage controlImage = _image.GetControlImageObj();
            bool pipMode = _image.GetPIPMode();

            Point value;
            Point offset;
            // With no ControlImage, the offset is (0,0), as in the other members.
            if (null == controlImage) {
                GC.KeepAlive(this);
                return new Point(0, 0);
            }
            int yOffset = controlImage.GetYParallaxOffset(pipMode);
            offset = new Point(controlImage.GetXParallaxOffset(pipMode), yOffset);
            value = offset;
            Point result = value;
            GC.KeepAlive(this);
            return result;
        }


        // SetCurrentOffset
        // Set the VL parallax offsets to the values in the
        // 'value' parameter.
        public override void SetCurrentOffset(Point value) {

            ControlImage controlImage = _image.GetControlImageObj();
            bool pipMode = _image.GetPIPMode();

            // The casts to Int16 keep only the low 16 bits without a range check. For example, X =
            // 40000 is stored as -25536.
            if (null != controlImage) {
                controlImage.SetXParallaxOffset(pipMode, (Int16)value.X);
                controlImage.SetYParallaxOffset(pipMode, (Int16)value.Y);
            }

            GC.KeepAlive(this);
        }


        // GetImageOffsetDelta
        // Return offset deltas in both X and Y
        public override Point GetImageOffsetDelta(FusionAdjustmentDirection direction) {
            ControlImage controlImage = _image.GetControlImageObj();

            if (null != controlImage) {
                Point delta = controlImage.GetImageOffsetDelta(direction);
                GC.KeepAlive(this);
                return delta;
            }

            // With no ControlImage, the delta is (0,0), so callers move by nothing.
            Point zeroDelta = new Point(0, 0);
            Point result = zeroDelta;
            GC.KeepAlive(this);
            return result;
        }
        #endregion


        #region Protected Methods
        // GetTravelLimit
        // Return the maximum distance to travel in the specified axis
        protected override int GetTravelLimit(bool xAxis, int direction) {
            ControlImage controlImage = _image.GetControlImageObj();
            if (null != controlImage) {
                // Returns the limit for the current PIP mode. A missing ControlImage gives 0,
                // which means no travel.
                int travelLimit = controlImage.GetParallaxMovementLimitForDesktop(xAxis, direction, _image.GetPIPMode());
                GC.KeepAlive(this);
                return travelLimit;
            }

            GC.KeepAlive(this);
            return 0;
        }


        // MoveXY
        protected override int MoveXY(bool xAxis, int direction, int numPixels) {
            ControlImage controlImage = _image.GetControlImageObj();

            if (null != controlImage) {
                // Returns -1 when there is no ControlImage, matching ZeroAdjustment.
                int pVal = controlImage.AdjustParallaxForDesktop(xAxis, direction, _image.GetPIPMode(), numPixels);
                GC.KeepAlive(this);
                return pVal;
            }

            GC.KeepAlive(this);
            return -1;
        }
        #endregion
    }
}

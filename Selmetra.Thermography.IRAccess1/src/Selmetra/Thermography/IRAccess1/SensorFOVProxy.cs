/*
 * Exposes a SensorFOV object through the ISensorFOV interface. Each property and method forwards
 * to the matching call on the wrapped object, with Get or Set added where needed, and returns that
 * call's result unchanged. Getters and methods call GC.KeepAlive on the proxy after the forwarded
 * call.
 */
using System;
using System.Drawing;
using Selmetra.Thermography.IRImage;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.LibSupport;

namespace Selmetra.Thermography.IRAccess1 {

	internal sealed class SensorFOVProxy : ISensorFOV {
		private SensorFOV _sensorFOVObj;

		/// <summary>
		/// A null argument throws ArgumentNullException, so the members can call through
		/// _sensorFOVObj without checking for null.
		/// </summary>
		public SensorFOVProxy(SensorFOV sensorFOVObj) {
			_sensorFOVObj = sensorFOVObj; 
			if (sensorFOVObj == null) {
				throw new System.ArgumentNullException("sensorFOVObj");
			}
		}

		public Rectangle SensorLocation {
			get {
				Rectangle val = _sensorFOVObj.GetSensorLocation();
				// KeepAlive keeps the proxy reachable until the wrapped call has returned.
				GC.KeepAlive (this);
				return val;
			}
		}

		public bool IsAdjustable {
			get {
				bool val = _sensorFOVObj.IsFOVAdjustable();
				GC.KeepAlive (this);
				return val;
			}
		}

		public int GetXTravelLimit(int direction) {
			int val = _sensorFOVObj.GetXTravelLimit(direction);
			GC.KeepAlive (this);
			return val;
		}

		public int GetYTravelLimit(int direction) {
			int val = _sensorFOVObj.GetYTravelLimit(direction);
			GC.KeepAlive (this);
			return val;
		}

		public int MoveX(int direction, int numPixels) {
			int val = _sensorFOVObj.MoveX(direction, numPixels);
			GC.KeepAlive (this);
			return val;
		}

		public int MoveY(int direction, int numPixels) {
			int val = _sensorFOVObj.MoveY(direction, numPixels);
			GC.KeepAlive (this);
			return val;
		}

		public int ZeroAdjustment(Point zeroPoint) {
			int val = _sensorFOVObj.ZeroAdjustment(zeroPoint);
			GC.KeepAlive (this);
			return val;
		}

		public Point CurrentOffset {
			set {
				_sensorFOVObj.SetCurrentOffset(value);
			}
			get {
				Point val = _sensorFOVObj.GetCurrentOffset();
				GC.KeepAlive (this);
				return val;
			}
		}

		public Point GetImageOffsetDelta(FusionAdjustmentDirection direction) {
			Point val = _sensorFOVObj.GetImageOffsetDelta(direction);
			GC.KeepAlive (this);
			return val;
		}
	}
}

using ZenmeRex.Base.Default;
using ZenmeRex.Utils;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using System;
using System.Drawing;
using ProtocolBuffers = Selmetra.Thermography.IRAccess.ProtocolBuffers;

namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin.Markers
{
/// <summary>
/// A point marker backed by a USER_DEFINED_MARKER_POINT instance, with optional reference-marker
/// role that broadcasts temperature changes to other markers.
/// </summary>
public class PointMarker : Marker
{
	#region PRIVATE VARIABLES
	private PointF _centerPixel;
	private bool _isReferenceMarker;
	private string _label;
	#endregion
	#region PUBLIC METHODS
	/// <summary>
	/// The pixel and characteristics sub-objects are created here so the property getters below can
	/// read them without null checks.
	/// </summary>
	public PointMarker(string name) : base(name)
	{
		((USER_DEFINED_MARKER_POINT)Instance).markerPixelIndex = new ProtocolBuffers.PointStructure();
		((USER_DEFINED_MARKER_POINT)Instance).characteristics = new ProtocolBuffers.MARKER_COMMON_CHARACTERISTICS();
	}
	/// <summary>
	/// Do not use manually
	/// </summary>
	/// <returns></returns>
	protected override object SetInstance()
	{ 
		return new ProtocolBuffers.USER_DEFINED_MARKER_POINT();
	}
    #endregion

    #region PUBLIC PROPERTIES


    /// <summary>
    /// This property can be used for data binding.
    /// </summary>
    public PointF  CenterPixel
	{
		get
		{
			return _centerPixel;
		}
		set
		{
			// The cached float value is stored as given, but the IR marker receives it truncated
			// to whole pixels as a 1 by 1 rectangle.
			_centerPixel = value;
		    if (IrMarker != null)
		    {
		        IrMarker.SetPointRectEllipseCoordinates(true, new Rectangle((int) value.X, (int) value.Y, 1, 1));
		    }
		}
	}
    /// <summary>
    /// Carries the new centre as a WPF point built from integer pixel coordinates.
    /// </summary>
    public delegate void CenterPixelChangedEventHandler(object sender, System.Windows.Point pixel);

    /// <summary>
    /// This event fires whenever a change of the center pixel
    /// is reported through OnCenterPixelChanged.
    /// </summary>
    public event CenterPixelChangedEventHandler CenterPixelChanged;
    /// <summary>
	/// Get/Set marker Center pixel as Point object.
	///  use this property if marker pixel value are get change using MillMark.dll
	/// </summary>
	public System.Windows.Point CenterPixelPoint
	{
		get
		{
			// Reads from the protobuf instance, not from the cached CenterPixel field, so the two
			// properties can disagree.
			ProtocolBuffers.PointStructure centerPixel = ((USER_DEFINED_MARKER_POINT)Instance).markerPixelIndex;
			return new System.Windows.Point(centerPixel.X, centerPixel.Y);
		}
		set
		{
			ProtocolBuffers.PointStructure centerPixel = ((USER_DEFINED_MARKER_POINT)Instance).markerPixelIndex;
			// Fractional coordinates are truncated toward zero, so 12.9 is stored as 12.
			centerPixel.X = (int)value.X;
			centerPixel.Y = (int)value.Y;
		    if (IrMarker != null)
		    {
		        IrMarker.SetPointRectEllipseCoordinates(true, new Rectangle((int) value.X, (int) value.Y, 1, 1));
		    }
		}
	}
    /// <summary>
    /// This property is used to skip marker property change notification.
    /// This happens while loading marker into temp layer.
    /// </summary>
    public bool SkipNotifyClient
    {
        get;
        set;
    }

    /// <summary>
    /// Mark current point marker as reference marker.
    /// </summary>
    public bool IsReferenceMarker
    {
        get
        {
			return _isReferenceMarker;
        }
        set
        {
			_isReferenceMarker = value;
            RaisePropertyChanged("IsReferenceMarker");
            if (!SkipNotifyClient)
            {
                MarkerNotificationHelperEventArgs _args = null;
                if (value)
                {
                    // If the IsReferenceMarker is true
                    // set the CurrentRefernceMarkerName
                    MarkerNotificationHelper.CurrentRefernceMarkerName = this.Name;
                    // When LatestAvg has not been measured yet, the current reference temperature
                    // is sent instead.
                    _args = ConstructMarkerNotificationHelperEventArgs(Name, LatestAvg ?? MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp, Name, true);
                }
                else
                {
                    // If IsReferenceMarker is false, 
                    // then set the CurrentRefernceMarkerName to null.
                    MarkerNotificationHelper.CurrentRefernceMarkerName = null;

                    _args = ConstructMarkerNotificationHelperEventArgs(null, LatestAvg ?? MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp, Name, true);
                }

                // Notify parent markers state
                MarkerNotificationHelper.RaiseMarkerPropertiesChangeNotificationEvent(_args);
            }
			
            // Reset on every set, whether or not notification was skipped, so the skip is
            // one-shot.
            SkipNotifyClient = false;
        }
    }

	private MarkerNotificationHelperEventArgs
			ConstructMarkerNotificationHelperEventArgs(string refMarkerName,
			double refMarkerTemp,string fcMarkerName,bool shouldNotifyAll)
	{
		return new MarkerNotificationHelperEventArgs()
		{
			RefernceMarkerAvgTemp = refMarkerTemp,
			RefernceMarkerName = refMarkerName,
			ShouldNotifyAllMarkers=shouldNotifyAll,
			FcMarkerName=fcMarkerName
		};
	}

	public string Label
	{
		get
		{
			return _label;
		}
		set
		{
			_label = value;
			RaisePropertyChanged("Label");
		}
	}

	public override string Name
	{
		get
		{
			return  base.Name;
		}

		set
		{
			// The old name is captured before base.Name changes so the shared reference name can
			// follow a rename.
			string currentName = Name; // old name
			if (!string.IsNullOrEmpty(currentName) && currentName == MarkerNotificationHelper.CurrentRefernceMarkerName)
			{
				// Update the old the ref marker name to new name.
				MarkerNotificationHelper.CurrentRefernceMarkerName = value;
			}
			base.Name = value;

			string refMarkername = MarkerNotificationHelper.CurrentRefernceMarkerName;
			double tempFoRef = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp;
			// Sent with ShouldNotifyAllMarkers false, unlike temperature changes which notify all
			// markers.
			MarkerNotificationHelper.RaiseMarkerPropertiesChangeNotificationEvent(
				ConstructMarkerNotificationHelperEventArgs(refMarkername, tempFoRef, Name, false));
		}
	}

	public override bool IsDisplayName
	{
		get
		{
			return base.IsDisplayName;
		}

		set
		{
			base.IsDisplayName = value;

			string refMarkername = MarkerNotificationHelper.CurrentRefernceMarkerName;
			double tempFoRef = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp;
			MarkerNotificationHelper.RaiseMarkerPropertiesChangeNotificationEvent(
				ConstructMarkerNotificationHelperEventArgs(refMarkername, tempFoRef, Name, false));
		}
	}

	public override bool IsDisplayTemperature
	{
		get
		{
			return base.IsDisplayTemperature;
		}

		set
		{
			base.IsDisplayTemperature = value;

			string refMarkername = MarkerNotificationHelper.CurrentRefernceMarkerName;
			double tempFoRef = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp;
			MarkerNotificationHelper.RaiseMarkerPropertiesChangeNotificationEvent(
				ConstructMarkerNotificationHelperEventArgs(refMarkername, tempFoRef, Name, false));
		}
	}

	/// <summary>
	/// Get/Set Latest Avg Temperature.
	/// </summary>
	public override Nullable<double> LatestAvg
	{
		get
		{
			return _latestAvg;
		}

		set
		{
			// The field is set before notifying so listeners reading LatestAvg see the new value.
			_latestAvg = value;
			string refMarkername = MarkerNotificationHelper.CurrentRefernceMarkerName;
			double tempFoRef = MarkerNotificationHelper.CurrentRefernceMarkerAvgTemp;
			MarkerNotificationHelper.RaiseMarkerPropertiesChangeNotificationEvent(
				ConstructMarkerNotificationHelperEventArgs(refMarkername, tempFoRef, Name, true));
			RaisePropertyChanged("LatestAvg");
		}
	}

	#endregion

	#region PROTECTED METHODS
	/// <summary>
	/// Raise the CenterPixelChanged event.
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	public virtual void OnCenterPixelChanged(int x, int y)
	{
		// Raised only on explicit call; setting CenterPixel or CenterPixelPoint does not fire it.
		if (CenterPixelChanged != null)
		{
			System.Windows.Point point = new System.Windows.Point(x, y);
			CenterPixelChanged(this, point);
		}
	}
    #endregion
}
}

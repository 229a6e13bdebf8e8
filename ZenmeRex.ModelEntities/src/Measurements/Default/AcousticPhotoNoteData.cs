/*
 * Holds a photo note's id, name and image in private fields behind plain get/set properties, with
 * no validation, so null or empty values pass through unchanged.
 */
using System.Windows.Media.Imaging;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
	/// <summary>
	/// Photo note together with its decoded image for display.
	/// </summary>
	public class AcousticPhotoNoteData : IAcousticPhotoNoteData
	{
		private string _photoNoteId;
		/// <summary>
		/// The setter stores the reference as given, without decoding or freezing the image.
		/// </summary>
		private BitmapSource _photoNoteImage;
		private string _photoNoteName;

		public string PhotoNoteId
		{
			get
			{
				return _photoNoteId;
			}

			set
			{
				_photoNoteId = value;
			}
		}

		public BitmapSource PhotoNoteImage
		{
			get
			{
				return _photoNoteImage;
			}

			set
			{
				_photoNoteImage = value;
			}
		}

		public string PhotoNoteName
		{
			get
			{
				return _photoNoteName;
			}

			set
			{
				_photoNoteName = value;
			}
		}
	}
}

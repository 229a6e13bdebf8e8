using System;
using System.IO;

namespace Selmetra.Thermography.IRAccess.Utilities
{
	/// <summary>
	/// TemporaryFileProxy is a wrapper class for a temporary filename
	/// similar to the ReferenceCounterProxy of managed code.
	///
	/// The purpose of this class is to maintain the filename by properly
	/// using AddReference() and ReleaseReference() and to delete the file
	/// on ReferenceCount() == 0
	/// </summary>
	public class TemporaryFileProxy : IDisposable
	{
		#region private members
		private int _referenceCount;
		private string _filename = string.Empty;
		#endregion

		#region Construction and Dispose
		/// <summary>
		/// Private ctor is for our factory creation method
		/// </summary>
		/// <param name="filename"></param>
		private TemporaryFileProxy(string filename)
		{
			_filename = filename;
		}
		
		/// <summary>
		/// IDispoable::IDispose()
		/// </summary>
		public void Dispose()
		{
			// calling this function is supposed to delete the temporary file, but only
			// after all references to it have been released (i.e. call ReleaseReference())
			lock (this)
			{
				if (_referenceCount == 0)
				{
					// try to remove the file (if it has been deleted before)
					try
					{
						// remove the file from disk
						File.Delete(_filename);
						return;
					}
					catch
					{
						// ignore any error
						return;
					}
					finally
					{
						// always invalidate the filename after calling this method
						_filename = string.Empty;
					}
				}
				throw new System.Exception("Error: attempting to Dispose() a temporary file with " + _referenceCount + " outstanding references.");
			}
		}
		public static TemporaryFileProxy New(string filename = null)
		{
			if (!string.IsNullOrEmpty(filename))
			{
				// remove the file (if it has been deleted before)
				if (File.Exists(filename))
				{
					try
					{
						File.Delete(filename);
					}
					catch { }
				}
			}
			else
			{
				filename = Path.GetTempFileName();

				// We only want the filename, not the file, so delete it after it is created
				File.Delete(filename);
			}

			// create the proxy
			TemporaryFileProxy tmp = new TemporaryFileProxy(filename);
			return tmp.AddReference();
		}
		public static TemporaryFileProxy NewWithExtension(string preferredFileExtension)
		{
			string filename = Path.GetTempFileName();
			string directory = Path.GetDirectoryName(filename);

			// We only want the filename, not the file, so delete it after it is created
			File.Delete(filename);

			// replace old extension with the preferred extension
			filename = Path.GetFileNameWithoutExtension(filename) + "." + preferredFileExtension;
			filename = Path.Combine(directory, filename);

			return New(filename);
		}
		#endregion

		#region public members
		/// <summary>
		/// Only deliver a filename if the reference count is currently non-zero
		/// </summary>
		public string Filename
		{
			get
			{
				if (0 < _referenceCount)
					return _filename;
				throw new System.Exception("Error: attempting to use a temporary file that has been dereferenced too many times.");
			}
		}

		/// <summary>
		/// Add a reference to indicate that we are using the file
		/// </summary>
		/// <returns>this</returns>
		public TemporaryFileProxy AddReference()
		{
			++_referenceCount;
			return this;
		}

		/// <summary>
		/// Remove a reference from the data so that we can eventually delete the
		/// file when there are 0 references
		/// </summary>
		/// <returns></returns>
		public TemporaryFileProxy ReleaseReference()
		{
			lock (this)
			{
				--_referenceCount;
				if (0 == _referenceCount)
				{
					// try to remove the file (if it has been deleted before)
					try
					{
						// remove the file from disk
						File.Delete(_filename);
					}
					catch
					{
						// ignore any error
					}
					finally
					{
						// always invalidate the filename after calling this method
						_filename = string.Empty;
					}
				}

				// check the reference count after deleting the file
				if (0 > _referenceCount)
					throw new System.Exception("Error: attempting to release reference to a temporary file too many times.");
			}

			if (0 == _referenceCount)
				return null;

			return this;
		}
		#endregion
	}
}

using System;
using System.IO;

namespace Selmetra.Thermography.IRAccess.Utilities
{
	/// <summary>
	/// A temporary file which is not deleted until reference count <= 0
	/// </summary>
	public class ReferenceCountingTemporaryFile : IDisposable
	{
		// public factory function
		public static ReferenceCountingTemporaryFile New(string preferredFileExtension)
		{
			return new ReferenceCountingTemporaryFile(preferredFileExtension);
		}

		#region private construction
		/// <summary>
		/// Private ctor restricts instance creation to the factory function
		/// </summary>
		private string _filepath = string.Empty;
		private int _refCount;
		private ReferenceCountingTemporaryFile(string preferredFileExtension)
		{
			_filepath = Path.GetTempFileName();
			string directory = Path.GetDirectoryName(_filepath);

			// replace old extension with the preferred extension
			string filename = Path.GetFileNameWithoutExtension(_filepath) + "."+ preferredFileExtension;
			try
			{
				File.Delete(_filepath);
			}
			catch (Exception){}
				
			_filepath = Path.Combine(directory, filename);
			_refCount = 1;
		}
		#endregion

		#region public members
		/// <summary>
		/// Get the tempfile path
		/// </summary>
		public string Filepath
		{
			get { return _filepath; }
		}

		/// <summary>
		/// Increment the reference count by one.
		/// 
		/// This function increments the reference count to indicate
		/// that there is another reference to the temporary file.
		/// Thus, Release() must be called one more time before the file is deleted.
		/// </summary>
		/// <returns></returns>
		public bool AddRef()
		{
			lock (this)
			{
				++_refCount;
			}
			return true;
		}
		/// <summary>
		/// AddRef() and Release are a cooperative pair used to ensure the correct lifespan of a
		/// temporary file.
		///
		/// Release() should be called once per instance of AddRef() to decrement the reference
		/// count by one. When the reference count is less than one, the file is deleted
		/// from disk
		/// </summary>
		/// <returns></returns>
		public bool Release()
		{
			lock (this)
			{
				--_refCount;
				if (_refCount < 1)
				{
					this.Dispose();
				}
			}
			return true;
		}
		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			string path = _filepath;
			_filepath = string.Empty;
			try
			{
				if (File.Exists(path))
					File.Delete(path);
			}
			catch (Exception){}
		}

		#endregion
	}
}

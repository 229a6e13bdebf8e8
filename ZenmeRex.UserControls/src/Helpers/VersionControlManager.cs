/*
 * Builds versioned names for one title, shaped as the title plus "_V1." plus a minor number that
 * starts at startVersion and advances once per new version.
 */
namespace ZenmeRex.UserControls.Helpers
{
    public class VersionControlManager
    {
        private short _startVersion;
        private short _incrementAfter;
        private short _minorVersion;
        
        private string _titleName;
        private string _currentVersionName;

        private void Increment()
        {
            _minorVersion++;
        }

        private string VERSION_PREFIX = "_V1.{0}";

        public VersionControlManager(short startVersion, short increamentAfter)
        {
            _startVersion = _minorVersion = startVersion;
            _incrementAfter = increamentAfter;

            _currentVersionName = string.Empty;
        }

        /// <summary>
        /// Returns the number first, then increments: with startVersion 3 and title "Plan", calls
        /// give "Plan_V1.3", then "Plan_V1.4". Without a title it returns empty and the counter
        /// stays put.
        /// </summary>
        public string GetNewVersionString()
        {
            if (!string.IsNullOrEmpty(_titleName))
            {
                var currentVersionNumber = _minorVersion;
                Increment();

                _currentVersionName = _titleName + string.Format(VERSION_PREFIX, currentVersionNumber);
                return _currentVersionName;
            }
            else
            {
                _currentVersionName = string.Empty;
                return _currentVersionName;
            }
        }

        /// <summary>
        /// False only when a stored title differs, case-sensitively, from the one given; with no
        /// title stored yet, any title needs a version.
        /// </summary>
        public bool NeedVersion(string title)
        {
            if (!string.IsNullOrEmpty(_titleName) && !_titleName.Equals(title))
                return false;

            return true;
        }

        public string GetCurrentVersionString()
        {
            return _currentVersionName;
        }

        /// <summary>
        /// Leaves the counter as is; until the next GetNewVersionString, the current version string
        /// is the bare title.
        /// </summary>
        public void SetTitleName(string titleName)
        {
            _titleName = titleName;
            _currentVersionName = _titleName;
        }

        public void ResetVersion()
        {
            _minorVersion = _startVersion;
        }
    }
}

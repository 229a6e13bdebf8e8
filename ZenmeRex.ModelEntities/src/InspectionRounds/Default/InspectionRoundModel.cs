/*
 * Mutable summary record of one inspection round: its id, name, status text, a count of assets or
 * test points, and who last modified it and when. Each property wraps its own private field, and
 * the two constructors either leave everything at defaults or set all six values at once.
 */
using System;

namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class InspectionRoundModel : IInspectionRoundModel
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _inspectionName;
        public string InspectionName
        {
            get { return _inspectionName; }
            set { _inspectionName = value; }
        }

        private string _inspectionStatus;
        public string InspectionStatus
        {
            get { return _inspectionStatus; }
            set { _inspectionStatus = value; }
        }

        private int _numberOfAssetsOrTestPoints;
        public int NumberOfAssetsOrTestPoints
        {
            get { return _numberOfAssetsOrTestPoints; }
            set { _numberOfAssetsOrTestPoints = value; }
        }

        private DateTime _modifiedDate;
        public DateTime ModifiedDate
        {
            get { return _modifiedDate; }
            set { _modifiedDate = value; }
        }

        private string _modifiedBy;
        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { _modifiedBy = value; }
        }

        /// <summary>
        /// Leaves the strings null, the count at 0 and ModifiedDate at DateTime.MinValue until the
        /// setters fill them.
        /// </summary>
        public InspectionRoundModel() { }

        /// <summary>
        /// Stores the arguments unchecked, so a negative count or a default date is kept as given.
        /// </summary>
        public InspectionRoundModel(string id, string inspectionName, string inspectionStatus, int numberOfAssetsOrTestPoints, DateTime modifiedDate, string modifiedBy)
        {
            _id = id;
            _inspectionName = inspectionName;
            _inspectionStatus = inspectionStatus;
            _numberOfAssetsOrTestPoints = numberOfAssetsOrTestPoints;
            _modifiedDate = modifiedDate;
            _modifiedBy = modifiedBy;
        }
    }
}

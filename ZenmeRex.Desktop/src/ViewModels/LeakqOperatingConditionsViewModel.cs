/*
 * Edits leak-report operating conditions for a list of unit systems, one of which is selected.
 * Switching the selected system carries the entered values across to the newly chosen system.
 * Currency and pressure unit are then re-derived from that system, and every unit-dependent label
 * is re-raised. The pressure unit moves between a PressureUnits enum for the combo box and a Unit
 * object stored on the unit system. Gas cost is shown scaled by 1000 for metric. Apply and Cancel
 * both close the view with a true result and differ only in IsApplied.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.Services.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;

namespace ZenmeRex.Desktop.ViewModels
{
    public class LeakqOperatingConditionsViewModel : ZenmeRexCatelViewModelBase , ILeakqOperatingConditionsViewModel, IDisposable
    {
        /// <summary>
        /// Callers read this flag after closing to tell Apply from Cancel, since both close with
        /// true.
        /// </summary>
        public bool IsApplied { get; private set; }

        public ICommand ApplyCommand { get; }
        public ICommand CancelCommand { get; }

        // This collection will be mapped to the Selected Unit Sytem ComboBox in the Operating Conditions Control
        public IList<UnitSystem> UnitSystem { get; private set; }

        public string OperatingPressureText
        {
            get
            {
                // Maps the stored enum back to a Unit so the label shows that unit's name. An
                // unmatched enum shows bar.
                Unit operatingPressureUnit = GetPressureUnit(_selectedOperatingPressureUnit);


                return LanguageLookup.GetString("OPERATINGPRESSURE", operatingPressureUnit.UnitName);
            }
        }

        public string CostsOfGasText
        {
            get
            {
                // Depends on both Currency and the selected system, so RefreshText re-raises it
                // whenever either changes.
                return LanguageLookup.GetString("COSTSOFGAS", Currency, SelectedUnitSystem.GasUnitName);
            }
        }

        public string CostsOfElectricityText
        {
            get
            {
                return LanguageLookup.GetString("COSTSOFELECTRICITY", Currency);
            }
        }

        public string SpecificPowerText
        {
            get
            {
                return LanguageLookup.GetString("SPECIFICPOWER", _selectedUnitSystem.FlowUnit.UnitName);
            }
        }

        private UnitSystem _selectedUnitSystem;
        private PressureUnits _selectedOperatingPressureUnit;

        public UnitSystem SelectedUnitSystem
        {
            get
            {
                return _selectedUnitSystem;
            }
            set
            {
                // The chosen list entry itself is modified. The previous system's gas type,
                // pressure, costs, power, hours, frequency and conditions are assigned onto it, so
                // values the user has typed survive a metric/imperial switch.
                UnitSystem newUnitSystem = value;
                newUnitSystem.GasType = _selectedUnitSystem.GasType;
                newUnitSystem.OperatingPressure = _selectedUnitSystem.OperatingPressure;
                newUnitSystem.GasCost = _selectedUnitSystem.GasCost;
                newUnitSystem.CostOfElectricity = _selectedUnitSystem.CostOfElectricity;
                newUnitSystem.SpecificPower = _selectedUnitSystem.SpecificPower;
                newUnitSystem.OperatingHoursPerYear = _selectedUnitSystem.OperatingHoursPerYear;
                newUnitSystem.PDQModeOperatingFrequency = _selectedUnitSystem.PDQModeOperatingFrequency;
                newUnitSystem.OperatingConditions = _selectedUnitSystem.OperatingConditions;
                _selectedUnitSystem = newUnitSystem;

                // Writes the new system's currency name back to itself. This goes through the
                // setter to raise Currency and refresh the labels.
                Currency = _selectedUnitSystem.CurrencyName;

                // Goes through the SelectedOperatingPressureUnit setter, so the resolved Unit is
                // written back onto the new system. An unrecognised unit name becomes bar.
                SelectedOperatingPressureUnit = GetSelectedOperatingPressureUnit(_selectedUnitSystem.OperatingPressureUnit);

                // GasCost is raised because its displayed scaling depends on the new system's
                // UnitSystemType.
                RaisePropertyChanged("GasCost");
                RaisePropertyChanged("SelectedUnitSystem");
                RefreshText();
            }
        }

        public string Currency
        {
            get
            {
                return SelectedUnitSystem.CurrencyName;
            }
            set
            {
                string valueToUse = value;
                // A null or empty value keeps the selected system's current currency name instead
                // of blanking it.
                if (string.IsNullOrEmpty(valueToUse))
                {
                    valueToUse = SelectedUnitSystem.CurrencyName;
                }
                SelectedUnitSystem.CurrencyName = valueToUse;
                RaisePropertyChanged("Currency");
                RefreshText();
            }
        }

        public PressureUnits SelectedOperatingPressureUnit
        {
            get
            {
                return _selectedOperatingPressureUnit;
            }
            set
            {
                _selectedOperatingPressureUnit = value;
                // Keeps the unit system's stored Unit in step with the enum the combo box binds
                // to. Without this, the label and the stored unit would disagree.
                _selectedUnitSystem.OperatingPressureUnit = GetPressureUnit(_selectedOperatingPressureUnit);

                RaisePropertyChanged("SelectedOperatingPressureUnit");
                RaisePropertyChanged("SelectedUnitSystem");
                RefreshText();
            }
        }

        public double GasCost
        {
            get
            {
                // Example in metric: a stored 0.005 displays as 5. For other unit systems the
                // stored value is shown unchanged.
                double physicalValue = SelectedUnitSystem.GasCost.Value;
                if (SelectedUnitSystem.UnitSystemType == UnitSystemType.Metric)
                    physicalValue = physicalValue * 1000; // we want to display $USD/Mscf rather than $USD/scf in the GUI.
                return physicalValue;

            }
            set
            {
                // The inverse of the getter. In metric, an entered 5 is stored as 0.005, so a
                // round trip returns the same number.
                double physicalValue = value;
                if (SelectedUnitSystem.UnitSystemType == UnitSystemType.Metric)
                    physicalValue = physicalValue / 1000; // we want to display $USD/Mscf rather than $USD/scf in the GUI.
                SelectedUnitSystem.GasCost.Value = physicalValue; // all of this is done since the Gas cost is expressed on a volume basis and not a moles basis.
                RaisePropertyChanged("GasCost");
            }
        }

        #region Private Methods
        private void RefreshText()
        {
            RaisePropertyChanged("OperatingPressureText");
            RaisePropertyChanged("CostsOfGasText");
            RaisePropertyChanged("CostsOfElectricityText");
            RaisePropertyChanged("SpecificPowerText");
        }

        private void OnCancelOperatingConditions(object obj)
        {
            // Cancel and Apply both close with true. Only IsApplied records which button was
            // pressed.
            IsApplied = false;
            CloseViewModel(true);
        }

        private void OnApplyOperatingConditions(object obj)
        {
            IsApplied = true;
            CloseViewModel(true);
        }

        public LeakqOperatingConditionsViewModel(IList<UnitSystem> unitSystems, UnitSystemType selectedUnitSystemType) : base()
        {
            // Takes its own list of the same unit-system objects, so Dispose can clear it without
            // touching the caller's list.
            UnitSystem = unitSystems.ToList();
            // First throws when no system has the requested type. The backing field is assigned
            // before Currency because the Currency setter reads SelectedUnitSystem.
            _selectedUnitSystem = unitSystems.First(x => x.UnitSystemType == selectedUnitSystemType);
            Currency = _selectedUnitSystem.CurrencyName;
            // Assigned to the field, not the property, so construction does not write a Unit back
            // onto the system or raise change events.
            _selectedOperatingPressureUnit = GetSelectedOperatingPressureUnit(_selectedUnitSystem.OperatingPressureUnit);
            ApplyCommand = new RelayCommand(OnApplyOperatingConditions);
            CancelCommand = new RelayCommand(OnCancelOperatingConditions);
            IsApplied = false;
        }

        private Unit GetPressureUnit(PressureUnits selectedPressureUnit)
        {
            switch (selectedPressureUnit)
            {
                case PressureUnits.BAR: return Pressure.Bar;
                case PressureUnits.PSI: return Pressure.Psi;
                case PressureUnits.PA: return Pressure.Pascal;
                default: return Pressure.Bar;
            } 
        }

        private PressureUnits GetSelectedOperatingPressureUnit(Unit OperatingpressureUnit)
        {
            // The match is exact and case-sensitive on "bar", "pa" and "Psi". Any other name maps
            // to BAR.
            switch (OperatingpressureUnit.UnitName)
            {
                case "bar": return PressureUnits.BAR;
                case "pa": return PressureUnits.PA;
                case "Psi": return PressureUnits.PSI;
                default: return PressureUnits.BAR;
            }
        }

        #endregion
        public void Dispose()
        {
            // Clears this view model's own copy of the list, so the caller's list is left intact.
            UnitSystem?.Clear();
            UnitSystem = null;
        }
    }
}

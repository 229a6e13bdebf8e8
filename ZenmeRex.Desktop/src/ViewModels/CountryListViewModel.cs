/*
 * A dialog for picking a country. The list comes from the membership service when available, with
 * a locally configured list as fallback. The first read of Countries starts one background fetch
 * and returns the local list at once. When the fetch gives a non-null result it replaces the list
 * and raises a change notification, so bindings read the property again. SelectedCountry is kept
 * only when OK closed the dialog; Cancel or any other way of closing clears it.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Membership;
using ZenmeRex.Services.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    public class CountryListViewModel : ZenmeRexCatelViewModelBase
    {
        #region Fields
        private IEnumerable<ICountry> _countries = null;
        private ICountry _selectedCountry;
        
        private IMembershipService _membershipService;

        /// <summary>
        /// Set only by the OK command. OnClosed reads it to decide whether the selection survives.
        /// </summary>
        private bool OkClicked;

        private Task _countriesTask = null;
        #endregion

        private async void OnOKExecute()
        {
            OkClicked = true;
            await CloseViewModel(true);
        }

        private async void OnCancelExecute()
        {
            SelectedCountry = null;
            await CloseViewModel(true);
        }

        protected override void OnClosed(bool? result)
        {
            // Closing by any way other than OK clears the selection, so callers see null when
            // nothing was confirmed.
            if (!OkClicked)
            {
                SelectedCountry = null;
            }

            base.OnClosed(result);
        }

        public CountryListViewModel() : base(null)
        {
            OKCommand = new RelayCommand((param) => OnOKExecute());
            CancelCommand = new RelayCommand((param) => OnCancelExecute());
            _membershipService = ServiceLocator.ResolveType<IMembershipService>();
            OkClicked = false;
        }

        #region Properties
        public IEnumerable<ICountry> Countries
        {
            get
            {
                // The task field makes sure the service fetch starts only once, even if the fetch
                // fails or returns null.
                if (_countries == null && _countriesTask == null)
                {
                    //Try to fetch countries list from service
                    ZenmeRexLogger.Logger.LogDebug("CountryListViewModel: Get Countries");
                    _countriesTask = Task.Factory.StartNew(() =>
                    {
                        // Blocks the background thread until the service result arrives. If the
                        // result is null, the next read falls back to the local list again.
                        _countries = _membershipService.GetCountriesAsyncFromService().Result;
                        if (_countries != null)
                        {
                            RaisePropertyChanged(nameof(Countries));
                        }
                    });
                }

                // While the fetch is still running, or after it gave null, the local list is
                // returned so the dialog is never empty.
                if (_countries == null)
                {
                    //Fallback to countries list from a local configured list
                    var countryUtil = new CountryUtil();
                    _countries = countryUtil.Countries;
                }
                return _countries;
            }
        }

        public ICountry SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                _selectedCountry = value;
                RaisePropertyChanged("SelectedCountry");
            }
            
        }
        #endregion

        public ICommand OKCommand { get; set; }

        public ICommand CancelCommand { get; set; }
    }
}

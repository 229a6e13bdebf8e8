/*
 * Wraps a KnownToolModel for binding: the tool's serial number, name and wireless device are read
 * through the model, and the model also holds connection-state flags.
 */
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Tools;
using GalaSoft.MvvmLight;

namespace ZenmeRex.Desktop.ViewModels
{
    public class KnownToolViewModel : ZenmeRexViewModelBase
    {
        private bool _isConnecting;

        /// <summary>
        /// The as-cast gives null when _model is not a KnownToolModel, so every getter below
        /// returns null rather than throwing.
        /// </summary>
        private KnownToolModel GetModel()
        {
            return this._model as KnownToolModel;
        }

        public IWirelessDevice WirelessDevice
        {
            get
            {
                return GetModel()?.WirelessDevice;
            }
        }

        public IKnownTool KnownToolModel
        {
            get
            {
                return GetModel()?.KnownTool;
            }
        }

        public string SerialNumber
        {
            get
            {
                // Only a missing model is null-guarded; a model whose KnownTool is null throws
                // NullReferenceException here.
                return GetModel()?.KnownTool.SerialNumber;
            }
        }

        public string Name
        {
            get
            {
                return GetModel()?.KnownTool.Name;
            }
        }

        public KnownToolViewModel(KnownToolModel model)
            : base(model)
        {
        }

        /// <summary>
        /// Setting this raises no change notification, unlike IsConnecting, so bound views are not
        /// told of updates.
        /// </summary>
        public bool IsDisConnected
        {
            get;
            set;
        }

        public bool IsConnecting
        {
            get
            {
                return _isConnecting;
            }
            set
            {
                _isConnecting = value;
                // The name string must stay equal to the property name for bindings to refresh.
                this.RaisePropertyChanged("IsConnecting");
            }
        }
    }
}

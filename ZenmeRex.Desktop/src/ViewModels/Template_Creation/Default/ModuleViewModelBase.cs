using ZenmeRex.Base.Default;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    /// <summary>
    /// Common base holding the id, title and visibility of a template module, with a typed Notify
    /// for module messages.
    /// </summary>
    public abstract class ModuleViewModelBase<T>:ZenmeRexViewModelBase,ITemplateModuleBase<T>
    {
        /// <summary>
        /// Private field to hold actual module visilibity state
        /// </summary>
        protected bool _isVisible;

        /// <summary>
        /// Constructor for base view model which is inherited by all other viewmodels 
        /// as a common class which holds id,title and visibilty of the UI element.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        public ModuleViewModelBase(string id, string title)
        {
            Id = id;
            Title = title;
        }

        /// <summary>
        /// abstract method to notify any module 
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="data"></param>
        public abstract void Notify(object sender, T data);

        /// <summary>
        /// Public property to hold the id of the view model
        /// </summary>
        public string Id { get; set; }
        

        /// <summary>
        /// Public property that holds the module visibility
        /// </summary>
        public virtual bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            // Notification is raised on every set, even if the value has not changed.
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
    }
}

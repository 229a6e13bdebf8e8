/*
 * Wraps one report template for display in a list. It copies the template's fields into bindable
 * properties and carries the delete, edit, check, uncheck and duplicate commands given by its
 * owner. The constructor stores the template and commands, then calls SetBindingProperties once.
 * After that, changes arrive only through the property setters, SetTitle or SetModel.
 */
using System;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels
{
    public class ReportTemplateViewModel : ZenmeRexViewModelBase
    {
        private bool _isSelected;
        private ITemplate _template;


        /// <summary>
        /// Copies the template's values into the bound properties; with a null template every
        /// property keeps its default. IsCustomTemplate is the inverse of IsDefaultTemplate, so a
        /// default template yields false.
        /// </summary>
        private void SetBindingProperties()
        {
            if (_template != null)
            {
                Id = _template.Id;
                Title = _template.Title;
                SubTitle = _template.SubTitle;
                Type = _template.Type;
                LastModified = _template.LastModified;
                LastModifiedBy = _template.LastModifiedBy;
                IsCustomTemplate = !_template.IsDefaultTemplate;
            }
        }


        #region Constructors
        public ReportTemplateViewModel(ITemplate template, ICommand deleteCommand, ICommand editCommand, ICommand checkCommand, ICommand unCheckCommand, ICommand duplicateCommand)
          :base()
        {
            _template = template;
            DeleteCommand = deleteCommand;
            EditCommand = editCommand;
            CheckCommand = checkCommand;
            UnCheckCommand = unCheckCommand;
            DuplicateCommand = duplicateCommand;
            SetBindingProperties();
        }
        #endregion

        #region Properties
        public bool IsCustomTemplate { get; set; }
        public TemplateType Type { get; set; }
        public string Id { get; private set; }
        private DateTime _lastModified;
        /// <summary>
        /// Setting this also rebuilds LastModifiedDate from the new value, so the displayed date
        /// string follows each change and both properties notify.
        /// </summary>
        public DateTime LastModified
        {
            get { return _lastModified; }
            set 
            { 
                _lastModified = value;
                LastModifiedDate = value.GetFormattedDateString().ToString();
                RaisePropertyChanged(() => LastModified); 
            }
        }
       
        private string _lastModifiedDate;
        public string LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set
            {
                _lastModifiedDate = value;
                RaisePropertyChanged(() => LastModifiedDate);
            }
        }

        private string _lastModifiedBy;
        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set 
            { 
                _lastModifiedBy = value;
                RaisePropertyChanged(() => LastModifiedBy); 
            }
        }

        private string _subTitle;
        public string SubTitle
        {
            get { return _subTitle; }
            set 
            { 
                _subTitle = value;
                RaisePropertyChanged(() => SubTitle); 
            }
        }

        /// <summary>
        /// Starts true, so a new item is shown until something sets it false.
        /// </summary>
        private bool _isVisible = true;
        public bool IsVisible
        {
            get { return _isVisible; }
            set 
            { 
                _isVisible = value; 
                RaisePropertyChanged(() => IsVisible); 
            }
        }
        /// <summary>
        /// Notifies only when the value actually changes, so writing the same selection again
        /// raises nothing.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }

        public ICommand DeleteCommand { get; set; }
        public ICommand EditCommand { get; set; }
        public ICommand DuplicateCommand { get; set; }
        public ICommand CheckCommand { get; set; }
        public ICommand UnCheckCommand { get; set; }
        public ITemplate Model { get { return _template; } }
        #endregion

        #region Methods
        /// <summary>
        /// Changes only the displayed Title; the wrapped template is not touched.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>
        /// Replaces the wrapped template and ignores null. It does not call SetBindingProperties,
        /// so the displayed properties keep the previous template's values until they are set
        /// again.
        /// </summary>
        public void SetModel(ITemplate template)
        {
            if(template != null)
                _template = template;
        }
        #endregion
    }
}

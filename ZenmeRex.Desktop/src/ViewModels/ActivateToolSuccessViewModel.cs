/*
 * Backs the confirmation shown after one radio (EnableType) of a tool has been activated. It uses
 * the tool type's ordered radio list to work out whether another radio follows the one just
 * activated. It labels its single button NEXT or CLOSE to match. The button closes the view model
 * with true in both cases.
 */
using Catel.Data;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Tools;
using System;
using System.Text;
using System.Windows.Input;
using ZenmeRex.Language;
namespace ZenmeRex.Desktop.ViewModels
{
    public class ActivateToolSuccessViewModel : ZenmeRexCatelViewModelBase
    {
        #region Constructor
        public ActivateToolSuccessViewModel(ITool tool, EnableType feature)
            : base(null)
        {
            Tool = tool;
            RadioType = feature;
            Next = new RelayCommand(param => OnNextExecuted());
        }
        #endregion

        #region Properties

        public ITool Tool { get; set; }

        public EnableType RadioType { get; set; }

        public EnableType NextRadioType
        {
            get
            {
                // Walks the ordered radios and returns the one right after RadioType. Example:
                // radios [A, B, C] with RadioType B gives C; with C it gives C.
                var radios = Tool.ToolType.GetRadioTypes(Tool);
                bool nextRadio = false;
                foreach (var radio in radios)
                {
                    if (nextRadio)
                    {
                        return radio;
                    }
                    if (radio == RadioType)
                    {
                        nextRadio = true;
                    }
                }

                // Reached when RadioType is last in the list or not in it at all.
                return RadioType;
            }
        }

        public string ButtonText
        {
            get
            {
                // CLOSE appears when no radio follows; compare the example above, where B shows
                // NEXT and C shows CLOSE.
                return LanguageLookup.GetString(RadioType == NextRadioType ? "CLOSE" : "NEXT");
            }
        }

        public ICommand Next { get; set; }

        #endregion

        #region Events

        public async void OnNextExecuted()
        {
            // The dialog result is true whichever label the button shows.
            await CloseViewModel(true);
        }
        #endregion
    }
}

/*
 * View model for linking a measurement to an asset, unlinking it, and showing the linked asset.
 * Three relay commands built in the constructor drive the work; each action is wrapped in a
 * try/catch that logs the failure. Assigning loads an asset picker view model by reflection from a
 * separate assembly, shows it as a dialog, and reads the chosen test point and container back
 * through dynamic member access. The results are written into the shared measurement base data via
 * the bound properties, then persisted through the measurement service. A successful assignment
 * that has an asset path also sends an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Analytics = ZenmeRex.Services.Analytics;
using ModelEntities = ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Services.Assets.Default
{
     using System;
     using System.Diagnostics.CodeAnalysis;
     using Catel.Collections;
     using Catel.IoC;
     using Catel.Services;
     using ZenmeRex.Base.Default;
     using ZenmeRex.Language;
     using ZenmeRex.Logger;
     using ZenmeRex.ModelEntities.Analytics.Default;
     using ZenmeRex.Services.Analytics;
     using ZenmeRex.Services.Factory.Interface;
     using ZenmeRex.Services.Measurements;
     using ZenmeRex.Services.Messages;
     using ZenmeRex.Services.MixPanelAnalytics;
     using ZenmeRex.Utils;
     using ZenmeRex.Utils.Interface;

     /// <summary>
     ///     Class of AssetAssignControlViewModel
     /// </summary>
     public partial class AssetAssignControlViewModel : ZenmeRexViewModelBase
     {
          #region Fields

          /// <summary>
          /// Accumulator for GeneratePath: the container path is built into this field during
          /// recursion, so it must be reset before each new path is generated.
          /// </summary>
          private String _selectedPath;
          /// <summary>
          /// Backing field for the linked-asset view created by DisplayLinkedAssetExecute; it stays
          /// null until that command runs.
          /// </summary>
          private AssetDisplayViewModel _assetDisplayViewModelInstance;

          /// <summary>
          /// The _asset group service
          /// </summary>
          private readonly IAssetService _assetGroupService;

          /// <summary>
          /// The measurement base data
          /// </summary>
          private readonly ModelEntities.Measurements.IMeasurementBaseData _measurementBaseData;

          /// <summary>
          /// Supplies the file path of the assembly that GetAssignAssetViewModel loads by
          /// reflection.
          /// </summary>
          private readonly IFileUtilInstance _fileUtilInstance;

          /// <summary>
          /// The UI visualizer service
          /// </summary>
          private readonly Catel.Services.IUIVisualizerService _uiVisualizerService;

          /// <summary>
          /// The message service
          /// </summary>
          private readonly IApplicationMessageService _messageService;

          /// <summary>
          /// The measurement service
          /// </summary>
          private readonly Measurements.IMeasurementService _measurementService;

          /// <summary>
          /// The analytics service
          /// </summary>
          private readonly IMixPanelAnalyticsService _mixPanelService;

          /// <summary>
          /// The analytics service
          /// </summary>
          private readonly IMixPanelAnalytics _analyticsService;

          #endregion

          #region Constructors and Destructors

          /// <summary>
          /// Initializes a new instance of the <see cref="AssetAssignControlViewModel" /> class.
          /// </summary>
          /// <param name="measurementBaseData">The measurement base data.</param>
          public AssetAssignControlViewModel(ModelEntities.Measurements.IMeasurementBaseData measurementBaseData):this(measurementBaseData,FileUtilInstance.Instance)
          {
          }

          /// <summary>
          /// Initializes a new instance of the <see cref="AssetAssignControlViewModel" /> class.
          /// </summary>
          /// <param name="measurementBaseData">The measurement base data.</param>
          /// <param name="fileUtilInstance">The file utility instance.</param>
          public AssetAssignControlViewModel(ModelEntities.Measurements.IMeasurementBaseData measurementBaseData,
               IFileUtilInstance fileUtilInstance)
          {
               // Most collaborators come from the Catel service locator, so they are resolved when
               // the view model is constructed rather than passed in.
               _assetGroupService = this.CatelServiceLocator.ResolveType<IAssetService>();

               this._uiVisualizerService = this.CatelServiceLocator.ResolveType<Catel.Services.IUIVisualizerService>();

               this._messageService = this.CatelServiceLocator.ResolveType<IApplicationMessageService>();

               this._measurementService = this.CatelServiceLocator.ResolveType<IMeasurementService>();

              
               // The Mixpanel service is obtained through the services factory, while the Mixpanel
               // logger right after it comes straight from the locator; GetLogTrack uses the first
               // to build event properties and AssignToMeasurement uses the second to send them.
               var fcServicesFactory =
                    this.CatelServiceLocator.ResolveType<IFcServicesFactory>();

               this._mixPanelService = fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();

               this._analyticsService = this.CatelServiceLocator.ResolveType<IMixPanelAnalytics>();




               this._measurementBaseData = measurementBaseData;

               this._fileUtilInstance = fileUtilInstance;

               // The command parameter is ignored by all three commands; each acts only on the
               // measurement held in _measurementBaseData.
               this.AssignAssetToMeasurement =
                    new ModelEntities.RelayCommand(param => this.AssignAssetToMeasurementExecute());

               this.UnAssignAssetToMeasurement =
                    new ModelEntities.RelayCommand(param => this.UnAssignAssetToMeasurementExecute());

               this.DisplayLinkedAsset = new ModelEntities.RelayCommand(param => this.DisplayLinkedAssetExecute());
          }

          #endregion

          #region Public Properties

          /// <summary>
          ///     Gets the command that assigns an asset to the measurement.
          /// </summary>
          public ICommand AssignAssetToMeasurement { get; }

          /// <summary>
          ///     Gets the command that unassigns the asset from the measurement.
          /// </summary>
          public ICommand UnAssignAssetToMeasurement { get; }

          /// <summary>
          /// The DisplayLinkedAsset
          /// </summary>
          public ICommand DisplayLinkedAsset { get; }

          /// <summary>
          /// Gets or sets the Asset Name for the measurement
          /// to be displayed in Measurement Details
          /// </summary>
          public String MeasurementAssetName
          {
               // This property, MeasurementContainerPath and FileName all read and write straight
               // through to the shared measurement base data, so changes made here are seen by
               // every other holder of that object.
               get => this._measurementBaseData.MeasurementAssetName;
               set
               {
                    this._measurementBaseData.MeasurementAssetName = value;
                    this.RaisePropertyChanged("MeasurementAssetName");
               }
          }

          /// <summary>
          /// Gets or sets the asset display view model instance.
          /// </summary>
          /// <value>
          /// The asset display view model instance.
          /// </value>
          [SuppressMessage("Naming", "CC0021:Use nameof", Justification = "Reviewed. Suppression is OK here.")]
          public AssetDisplayViewModel AssetDisplayViewModelInstance
          {
               get => _assetDisplayViewModelInstance;
               set
               {
                    // Raising the change notification is what lets a bound view replace its
                    // displayed asset when DisplayLinkedAssetExecute assigns a new instance.
                    _assetDisplayViewModelInstance = value;
                    RaisePropertyChanged("AssetDisplayViewModelInstance");
               }
          }

          /// <summary>
          /// The container path of the linked asset, for example "B&gt;C", produced by GeneratePath
          /// during assignment.
          /// </summary>
          public string MeasurementContainerPath
          {
               get => _measurementBaseData.MeasurementContainerPath;
               set
               {
                    _measurementBaseData.MeasurementContainerPath = value;
                    RaisePropertyChanged("MeasurementContainerPath");
               }
          }

          /// <summary>
          /// Gets or sets the measurement file name.
          /// </summary>
          public String FileName
          {
               get => this._measurementBaseData.MeasurementFileName;
               set
               {
                    this._measurementBaseData.MeasurementFileName = value;
                    this.RaisePropertyChanged("FileName");
               }
          }

          #endregion


          #region Methods

          private void DisplayLinkedAssetExecute()
          {
               try
               {
                    // Looks up the asset by the measurement's detail id and type, then wraps it in
                    // a new display view model. Failures are only logged here; unlike assign and
                    // unassign, no error message is shown to the user.
                    var resultedAsset = _assetGroupService.GetAssetByMeasurementDetailId(_measurementBaseData.MeasurementDetailId, _measurementBaseData.MeasurementType);

                    AssetDisplayViewModelInstance = new AssetDisplayViewModel(resultedAsset);
               }
               catch (Exception ex)
               {
                    ZenmeRexLogger.Logger.LogException("DisplayLinkedAssetExecute: ", ex);
               }
          }

          /// <summary>
          /// Unassigns the asset from the measurement after confirmation.
          /// </summary>
          private void UnAssignAssetToMeasurementExecute()
          {
               try
               {
                    // The confirmation text is built from the measurement file name and the
                    // current asset name, both read from the shared base data.
                    var dialogMessageOptions = this._messageService.Show(
                         $"{LanguageLookup.GetString("UNASSIGN_ASSET_MESSAGE", this.FileName, this.MeasurementAssetName)}",
                         $"{LanguageLookup.GetString("UNASSIGN_ASSET_CONFIRMATION")}", MessageButton.YesNo,
                         MessageImage.Question);
                    // Any answer other than Yes, including closing the dialog, leaves the link
                    // untouched.
                    if (dialogMessageOptions.Result != MessageResult.Yes)
                    {
                         return;
                    }

                    // Persists the unlink using the current UTC time and the HistoryToolsnDevices
                    // category, the same category the assign path uses.
                    this._measurementService.UnAssignAssetToMeasurement(this._measurementBaseData.MeasurementDetailId, DateTime.UtcNow,ModelEntities.MeasurementCategory.HistoryToolsnDevices);

                    // Clears only the displayed asset name, which also raises its change
                    // notification. MeasurementContainerPath keeps its previous value.
                    this.MeasurementAssetName = null;

                   
               }
               catch (Exception ex)
               {
                    ZenmeRexLogger.Logger.LogException($"UnAssignAssetToMeasurementExecute: ", ex);
                    this._messageService.Show($"{LanguageLookup.GetString("UNASSIGN_ASSET_FAIL")}",
                         $"{LanguageLookup.GetString("STR_ERROR")}", MessageButton.OK, MessageImage.Error);
               }
          }

         

          /// <summary>
          /// Assigns an asset to the measurement.
          /// </summary>
          private void AssignAssetToMeasurementExecute()
          {
               try
               {


                    // The picker's type lives in an assembly loaded at runtime, so it is held as
                    // dynamic and its members are resolved late. A null result makes the member
                    // access in AssignToMeasurement throw, and the catch below then reports the
                    // failure.
                    dynamic assignAssetViewModel = this.GetAssignAssetViewModel();

                    AssignToMeasurement(assignAssetViewModel);

               }
               catch (Exception ex)
               {
                    ZenmeRexLogger.Logger.LogException($"AssignAssetToMeasurementExecute: ", ex);
                    this._messageService.Show($"{LanguageLookup.GetString("ASSIGN_ASSET_FAIL")}",
                         $"{LanguageLookup.GetString("STR_ERROR")}", MessageButton.OK, MessageImage.Error);
               }
          }

          /// <summary>
          /// Shows the desktop's asset picker and links the chosen test point to the measurement,
          /// with its container path and asset name; the picker is cleaned up either way.
          /// </summary>
          private void AssignToMeasurement(dynamic assignAssetViewModel)
          {
               // GeneratePath appends to this field, so it is cleared first; otherwise a path from
               // an earlier assignment would be prefixed onto the new one.
               this._selectedPath = string.Empty;
               this._uiVisualizerService.ShowDialog((object)assignAssetViewModel);
               // Both values are read after the modal dialog returns. A null test point means
               // nothing was chosen, so nothing is saved.
               var selectedAsset = assignAssetViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPoint;
               string selectedAssetPath = assignAssetViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPointPath;
               if (selectedAsset != null)
               {
                    string assetId = selectedAsset.AssetId;
                    // The container path is set as soon as a test point is chosen, even when the
                    // asset path below is empty.
                    this.MeasurementContainerPath = this.GeneratePath(assignAssetViewModel.AssetsMainDisplayInstance.AssetConatinerHeirarchyViewModel.SelectedContainer);
                    // With an empty asset path, the existing MeasurementAssetName is reused in the
                    // save below and no analytics event is sent.
                    if (!string.IsNullOrEmpty(selectedAssetPath))
                    {
                         this.MeasurementAssetName = selectedAssetPath;
                         // Asks for the model name and device type of this one measurement,
                         // passing a single-item list of its detail id.
                         var toolNames = this._measurementService.GetMeasurementDetailModelNameDeviceType(new List<string> { this._measurementBaseData.MeasurementDetailId });
                         this._analyticsService.LogAsync(ModelEntities.LogTypes.ASSET, this.GetLogTrack(toolNames.ToList(), assetId));
                    }
                    this._measurementService.AssignAssetToMeasurement(this._measurementBaseData.MeasurementDetailId, assetId,
                         this.MeasurementAssetName, this.MeasurementContainerPath, DateTime.UtcNow, ModelEntities.MeasurementCategory.HistoryToolsnDevices);
                    // Clears the picker's selection after saving, so a later read of the same
                    // instance does not report an old choice.
                    assignAssetViewModel.AssetsMainDisplayInstance.AssetListViewModel.SelectedTestPoint = null;
               }
               assignAssetViewModel.CleanUp();
          }

          private ModelEntities.Analytics.Default.LogTrack GetLogTrack(List<Tuple<string, string>> toolNames, string assetId)
          {
               var logTrack = new LogTrack();
               // Properties are merged in order: general super-set information, then the assigned
               // asset's details, then the tool names and types.
               logTrack.Event = "Assign Measurements to Asset";
               var properties = new Dictionary<string, object>();
               properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
               properties.AddRange(_mixPanelService.GetAssetInformation(assetId), true);
               properties.AddRange(_mixPanelService.GetToolsInformation(toolNames), true);
               logTrack.Properties = properties;
               return logTrack;
          }

          /// <summary>
          /// Walks from the selected container up through its Parents, prefixing each name with
          /// "&gt;". The root, whose Parent is null, is never added. Example: C under B under root
          /// A gives "C", then "B&gt;C", then stops at A and returns "B&gt;C". A container named
          /// "Ungrouped Assets" is skipped when it is an ancestor, but kept when it is the selected
          /// container itself. Selecting the root returns an empty string.
          /// </summary>
          private String GeneratePath(dynamic viewModel)
          {
               if (viewModel.Parent != null)
               {
                    if (String.IsNullOrEmpty(this._selectedPath))
                    {
                         this._selectedPath = (string)viewModel.Name;
                    }
                    else
                    {
                         if (((string)viewModel.Name) != "Ungrouped Assets")
                         {
                              this._selectedPath = $"{viewModel.Name}" + @">" + this._selectedPath;
                         }
                    }

                    // The recursive call's return value is ignored; the result builds up in
                    // _selectedPath, which is returned once the outermost call finishes.
                    this.GeneratePath(viewModel.Parent);
               }
               return this._selectedPath;
          }

          /// <summary>
          /// Gets the asset assign view model from the desktop assembly
          /// </summary>
          /// <returns>The asset assign view model, or null</returns>
          private dynamic GetAssignAssetViewModel()
          {
               dynamic assignAssetViewModel = null;
               try
               {
                    // Loads the assembly from the path given by GetFenlaZaFilePath and looks up
                    // the creator type by its full name; a missing type leaves the result null.
                    var wpfAssembly = System.Reflection.Assembly.LoadFile(this._fileUtilInstance.GetFenlaZaFilePath());

                    var typeFromDestopAsset = wpfAssembly.GetType("ZenmeRex.Desktop.Services.Assets.Default.AssetViewModelCreator");

                    if (typeFromDestopAsset != null)
                    {
                         // Reads the type's public static Instance property. If the property is
                         // absent, null is used as the invoke target, which only works if
                         // CreateAssetAssignViewModel is static.
                         var resultObjectInstance = typeFromDestopAsset.GetProperty("Instance",
                              System.Reflection.BindingFlags.Static
                              | System.Reflection.BindingFlags.Public)?.GetValue(null);

                         var resultMethod = typeFromDestopAsset.GetMethod("CreateAssetAssignViewModel");

                         // Invoked with no arguments, so the method must take no parameters. Any
                         // reflection failure lands in the catch, and the method returns null.
                         assignAssetViewModel = resultMethod?.Invoke(resultObjectInstance, null);
                    }


               }
               catch (Exception ex)
               {
                    ZenmeRexLogger.Logger.LogException("GetAssignAssetViewModel: ", ex);
               }

               return assignAssetViewModel;
          }

          #endregion
     }
}

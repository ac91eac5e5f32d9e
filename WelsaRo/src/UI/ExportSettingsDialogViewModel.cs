/*
 * Gathers the settings for one export in a dialog and returns them as an ExportVersionData when
 * the window closes. The constructor copies filters, existing export names, standard files and any
 * current export version out of the ExportSettingsDialogParameters it receives. The CreateExport
 * command checks the name and the filter choice, then fills the version and closes the window with
 * it. When a current version was supplied, Initialize closes the window at once with that version
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fusion;
using IfcModelCollaboration;
using InsertExportReferenceModels;
using WelsaRo.Models;

namespace WelsaRo.UI
{
  internal sealed class ExportSettingsDialogViewModel : WindowViewModel
  {
    public ExportSettingsDialogViewModel(Object parameter)
    {
      var dialogParameters = parameter as ExportSettingsDialogParameters;
      if (dialogParameters != null)
      {
        FilterOptionsList = new List<FilterData>(dialogParameters.Filters);
        // A null name list becomes an empty one, so the duplicate check in CreateExport has a list
        // to search.
        this.existingFilesNames = (dialogParameters.ExistingFilesNames != null) ? new List<string>(dialogParameters.ExistingFilesNames) : new List<string>();
        this.currentExportVersionData = dialogParameters.ExportVersion;
        this.NewExportName = dialogParameters.Name;
        // A null or empty incoming name marks the dialog as creating a new export.
        this.IsNewExport = string.IsNullOrEmpty(dialogParameters.Name);
        this.StandardFileList = new List<string>(dialogParameters.StandardFiles);
      }
      var contentOptions = Enum.GetValues(typeof(ExportContentOptions)).Cast<ExportContentOptions>();
      // ModelAndDrawings is never offered. The first remaining option becomes the default choice.
      this.ContentOptionsList = new List<ExportContentOptions>(contentOptions.Where(o => o != ExportContentOptions.ModelAndDrawings));
      this.chosenContentOption = this.ContentOptionsList.First();
      // First() throws on an empty list, so the parameters need at least one standard file.
      this.chosenStandardFile = this.StandardFileList.First();
    }
    public string NewExportName { get; set; }

    public List<ExportContentOptions> ContentOptionsList { get; private set; }

    public ExportContentOptions ChosenContentOption
    {
      get { return chosenContentOption; }
      set { chosenContentOption = value; }
    }

    public List<FilterData> FilterOptionsList { get; private set; }

    public List<string> StandardFileList { get; private set; }

    public FilterData ChosenFilterOption
    {
      get { return chosenFilterOption; }
      set { chosenFilterOption = value; }
    }

    public string ChosenStandardFile
    {
      get { return this.chosenStandardFile; }
      set { this.chosenStandardFile = value; }
    }

    public bool IsNewExport { get; set; }

    [CommandHandler]
    public void CreateExport(object parameter)
    {
      var name = (string)parameter;
      // A supplied version object is changed in place; otherwise a fresh one is filled and
      // returned.
      var exportVersion = this.currentExportVersionData ?? new ExportVersionData();

      // The match is exact and case-sensitive. On a match, a localized message is shown and the
      // dialog stays open.
      var existNewFileName = this.existingFilesNames.Any((fn) => { return fn == name; });
      if (existNewFileName)
      {
        this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ExportUniqueName"));
        return;
      }

      // Filtered content cannot be saved without a selected filter.
      if(this.ChosenContentOption == ExportContentOptions.Filtered && this.ChosenFilterOption == null)
      {
        this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ExportChooseFilter"));
        return;
      }

      exportVersion.Name = name;
      exportVersion.NameFull = name;
      exportVersion.Content = this.ChosenContentOption;
      // Filter starts empty and takes the selected filter's text whenever one is chosen, even when
      // the content option is not Filtered.
      exportVersion.Filter = string.Empty;

      if (this.ChosenFilterOption != null)
      {
        exportVersion.Filter = this.ChosenFilterOption.Filter;
      }

      exportVersion.StandardFile = this.ChosenStandardFile;

      // The filled version is handed back through the window's close result.
      this.Window.Close(exportVersion);
    }
    protected override void Initialize()
    {
      if (this.currentExportVersionData != null)
      {
        this.Window.Close(this.currentExportVersionData);
      }
    }

    private ExportContentOptions chosenContentOption;
    private FilterData chosenFilterOption;
    private string chosenStandardFile;
    private List<string> existingFilesNames;
    private ExportVersionData currentExportVersionData;
  }
}

/*
 * Moves views and object selections between Tekla Structures and a JalvoVel desktop application.
 * Each command reads a view or selection from one service and passes it to the other. When the
 * desktop call fails, the returned status goes to HandleConnectionIssue. That method opens the
 * store page, launches the desktop for the project bound to the current model, or shows a
 * localized message. DisplayControl is set once in the constructor from TcdInteroperability.
 */
using Fusion;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using View = WelsaRo.Models.View;

namespace WelsaRo.UI
{
  internal class TcdInteractionViewModel : ViewModel
  {
    private readonly ISettings settings;
    private IHost host;
    private ITeklaStructuresService teklaStructuresService;
    private IJalvoVelDesktopService jalvoVelDesktopService;
    private IFeatureLogic featureLogic;

    public TcdInteractionViewModel(
      ISettings settingsIn,
      IHost hostIn,
      ITeklaStructuresService teklaStructuresServiceIn,
      IJalvoVelDesktopService jalvoVelDesktopServiceIn,
      IFeatureLogic featureLogicIn)
    {
      this.settings = settingsIn;
      this.host = hostIn;
      this.teklaStructuresService = teklaStructuresServiceIn;
      this.jalvoVelDesktopService = jalvoVelDesktopServiceIn;
      this.featureLogic = featureLogicIn;
      this.DisplayControl = this.teklaStructuresService.TcdInteroperability();
    }

    public bool DisplayControl { get; set; }

    [CommandHandler(MeasurePerformance = false)]
    public void AdjustTcdView(object parameter)
    {
      View selectedView = this.teklaStructuresService.GetSelectedView(this.teklaStructuresService.GetCurrentBasePoint());
      // With no selected view the command ends silently, without any status handling.
      if (selectedView == null)
      {
        return;
      }
      JalvoVelDesktopStatus error = JalvoVelDesktopStatus.Default;
      // error starts as Default and is replaced through the out argument; on failure that returned
      // status picks the response.
      if (!this.jalvoVelDesktopService.AdjustTcdView(selectedView, out error))
      {
        this.HandleConnectionIssue(error);
      }
    }

    [CommandHandler(MeasurePerformance = false)]
    public void AdjustTsView(object parameter)
    {
      JalvoVelDesktopStatus error = JalvoVelDesktopStatus.Default;
      // Any status other than ProjectOpen is reported here, even if a view was still returned;
      // with no view the status is reported whatever it is. Each status is reported once.
      View view = this.jalvoVelDesktopService.GetTcdViewAsConnectorView(false, out error);
      if (error != JalvoVelDesktopStatus.ProjectOpen || view == null)
      {
        this.HandleConnectionIssue(error);
      }
      // The view is applied whenever one came back, even after a status was reported above.
      if (view != null)
      {
        this.teklaStructuresService.UpdateSelectedViews(view, this.settings);
      }
    }

    [CommandHandler (MeasurePerformance = false)]
    public void SelectObjectsInTcd(object parameter)
    {
      JalvoVelDesktopStatus status = JalvoVelDesktopStatus.Default;
      List<Guid> guidList;
      bool pours;
      // Only the GUID strings are passed on to the desktop service.
      List<string> guidStrings = this.teklaStructuresService.GetSelectedObjects(out guidList, out pours);
      if (!this.jalvoVelDesktopService.SelectObjects(guidStrings, out status))
      {
        this.HandleConnectionIssue(status);
      }
    }

    [CommandHandler(MeasurePerformance = false)]
    public void SelectObjectsInTs(object parameter)
    {
      JalvoVelDesktopStatus status = JalvoVelDesktopStatus.Default;
      List<string> resultModelObjectGUIDStrings;
      if (!this.jalvoVelDesktopService.GetSelectedObjects(out resultModelObjectGUIDStrings, out status)) 
      {
        this.HandleConnectionIssue(status);
      }
      // Runs after any status handling, whether or not the desktop call succeeded, with whatever
      // list the out argument holds.
      this.teklaStructuresService.SelectObjectsInTS(resultModelObjectGUIDStrings);
    }

    delegate void ToDoInfoViewModel_SetInfo(List<ToDoInfoViewModel.InfoItem> newItems);

    private void HandleConnectionIssue(JalvoVelDesktopStatus tcdStatus)
    {
      // NotInstalled opens the store page, NotOpen tries to launch the desktop, and ProjectNotOpen
      // asks the user to open a project. Every other status, Default included, shows the generic
      // short error.
      switch (tcdStatus)
      {
        case JalvoVelDesktopStatus.NotInstalled:
          Process.Start("https://app.connect.brimeto.com/tc/app#/store");
          break;
        case JalvoVelDesktopStatus.NotOpen:
          this.LaunchDesktop();
          break;
        case JalvoVelDesktopStatus.ProjectNotOpen:
          this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.OpenJalvoVelDesktopProject"));
          break;
        default:
          this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessageShort"));
          break;
      }
    }

    public void LaunchDesktop()
    {
      ProjectData boundTCModel = this.teklaStructuresService.GetJalvoVelProjectBoundToCurrentModel();
      // Launching needs a bound project with a non-empty Id; an Id of "abc" gives the argument
      // "jalvovel:/projects/abc?show=3D". Without one, the attach-project message is shown
      // instead.
      if (boundTCModel != null && !string.IsNullOrEmpty(boundTCModel.Id))
      {
        if (this.LaunchProcess("jalvovel:/projects/" + boundTCModel.Id + "?show=3D"))
          return;
        // Reached only when starting the process failed.
        this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessageShort"));
      }
      else
        this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.AttachProject"));
    }

    /// <summary>
    /// Any exception from Start is swallowed and yields false, and the finally block disposes the
    /// Process on both paths before true is returned.
    /// </summary>
    private bool LaunchProcess(string arg)
    {
      Process process = new Process();
      process.StartInfo.FileName = arg;
      try
      {
        process.Start();
      }
      catch
      {
        return false;
      }
      finally
      {
        process.Dispose();
      }
      return true;
    }
  }
}

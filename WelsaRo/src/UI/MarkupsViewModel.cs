/*
 * Exposes markup commands for a view. Each Add*Markup command passes a markup type, the shared
 * MarkupStorage, the settings and a payload to the Tekla Structures service, while RemoveMarkups
 * empties storage and removes the model's markups. The constructor fills Attributes from the
 * stored text-markup options in settings, and TextMarkupOptionsViewModel later clears and refills
 * that same collection. AddTextMarkup joins typed text with text read from a selected attribute
 * before adding a text markup.
 */
using Fusion;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using WelsaRo.Services;

namespace WelsaRo.UI
{
  internal class MarkupsViewModel: ViewModel
  {
    private ISettings settings;
    private IHost host;
    private ITeklaStructuresService teklaStructuresService;
    private ITextMarkFromObject textMarkFromObject;
    private IFeatureLogic featureLogic;

    private ObservableCollection<string> attributes;
    private MarkupStorage markupStorage;

    private string selectedAttribute;
    private string textMarkupText;

    public MarkupsViewModel(
      ISettings settingsIn,
      IHost hostIn,
      ITeklaStructuresService teklaStructuresServiceIn,
      ITextMarkFromObject textMarkFromObjectIn,
      MarkupStorage markupStorageIn,
      IFeatureLogic featureLogicIn)
    {
      this.settings = settingsIn;
      this.host = hostIn;
      this.teklaStructuresService = teklaStructuresServiceIn;
      this.textMarkFromObject = textMarkFromObjectIn;
      this.markupStorage = markupStorageIn;
      this.featureLogic = featureLogicIn;
      // The result of GetAttributes is discarded; it runs before the stored options are turned
      // into the attribute list.
      this.textMarkFromObject.GetAttributes();
      this.attributes = this.textMarkFromObject.GetStoredAttributes(this.settings.StoredTextMarkupOptions);
    }

    public string TextMarkupText
    {
      get => this.textMarkupText;
      set
      {
        // The equality check means assigning the same text again calls no SetValue and raises no
        // change notification.
        if (this.textMarkupText != value)
        {
          this.SetValue(ref this.textMarkupText, value, nameof(this.TextMarkupText));
        }
      }
    }

    /// <summary>
    /// Replacing the collection raises no notification, so TextMarkupOptionsViewModel changes its
    /// contents in place instead.
    /// </summary>
    public ObservableCollection<string> Attributes
    {
      get => this.attributes;
      set
      {
        this.attributes = value;
      }
    }

    public string SelectedAttribute
    {
      // Assigned without notification; AddTextMarkup reads the backing field directly.
      get => this.selectedAttribute;
      set
      {
        this.selectedAttribute = value;
      }
    }

    [CommandHandler(MeasurePerformance = false)]
    public void RemoveAllClipPlanes(object parameter)
    {
      this.teklaStructuresService.RemoveAllClipPlanes();
    }

    [CommandHandler(MeasurePerformance = false)]
    public void RemoveMarkups(object parameter)
    {
      this.markupStorage.ClearAllMarkups();
      this.teklaStructuresService.RemoveAllMarkups();
    }


    [CommandHandler(MeasurePerformance = false)]
    public void AddMeasureMarkup(object parameter)
    {
      // The command parameter is passed through unchanged, unlike AddTextMarkup, which builds its
      // own tuple.
      this.teklaStructuresService.AddMarkup(MarkupTypes.Measure, this.markupStorage, this.settings, parameter);
    }


    [CommandHandler(MeasurePerformance = false)]
    public void AddCloudMarkup(object parameter)
    {
      this.teklaStructuresService.AddMarkup(MarkupTypes.Cloud, this.markupStorage, this.settings, parameter);
    }

    [CommandHandler(MeasurePerformance = false)]
    public void AddLineMarkup(object parameter)
    {
      teklaStructuresService.AddMarkup(MarkupTypes.Line, this.markupStorage, this.settings, parameter);
    }

    [CommandHandler(MeasurePerformance = false)]
    public void AddTextMarkup(object parameter)
    {
      // A markup needs typed text, a selected attribute, or both; with neither the command does
      // nothing.
      if (string.IsNullOrEmpty(this.TextMarkupText) && string.IsNullOrEmpty(this.selectedAttribute)) { return; }

      string textFromTextMarkupDialog = this.TextMarkupText;
      // Starts empty, so with only typed text the tuple carries zero points; GetString replaces it
      // through its out argument.
      ArrayList pickedPoints = new ArrayList();

      if (!string.IsNullOrEmpty(this.selectedAttribute))
      {
        // Reads the attribute text in imperial or metric form, as the service reports, and returns
        // the points picked for it.
        string textFromAttributeMarkup = this.textMarkFromObject.GetString(selectedAttribute, teklaStructuresService.IsImperial(), out pickedPoints);
        if (string.IsNullOrEmpty(textFromAttributeMarkup))
        {
          // Null or empty attribute text leaves a localized message in the message bar and adds no
          // markup.
          teklaStructuresService.WriteToMessageBar(host.UI.GetLocalizedText("JalvoVel.AttributeInformationReadingFailed"));
          return;
        }
        // Typed text comes first, so typed "A-" with attribute text "12" gives the markup text
        // "A-12".
        textFromTextMarkupDialog += textFromAttributeMarkup;
        // Fewer than two picked points means no markup is added, though the text was read.
        if (pickedPoints.Count < 2) { return; }
      }

      // Text markups pass text and picked points together as a tuple instead of the command parameter.
      Tuple<string, ArrayList> textAndPoints = new Tuple<string, ArrayList>(textFromTextMarkupDialog, pickedPoints);
      teklaStructuresService.AddMarkup(MarkupTypes.Text, this.markupStorage, this.settings, textAndPoints);
    }

    [CommandHandler(MeasurePerformance = false)]
    public void AddPencilMarkup(object parameter)
    {
      teklaStructuresService.AddMarkup(MarkupTypes.Pencil, this.markupStorage, this.settings, parameter);
    }

    [CommandHandler(MeasurePerformance = false)]
    public void MaintainTextMarkupOptions(object parameter)
    {
      // Passes this instance, whose Attributes the options dialog's view model refills when
      // options are saved.
      this.host.UI.ShowDialog("WelsaRo.TextMarkupOptionsView", this);
    }

  }
}

/*
 * Backs the text markup options window. It lists all attribute options, lets the user define a new
 * object attribute field, and saves the checked options. UpdateTextMarkupOptions writes the
 * checked options to settings, then refills the shared MarkupsViewModel's Attributes with an empty
 * entry followed by the checked names, then closes the window. AddObjectAttributeField builds an
 * option from the typed text and the selected types, appends it and selects its row.
 */
using Fusion;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using WelsaRo.Interfaces;
using WelsaRo.Models;
using WelsaRo.Services;
using static WelsaRo.Models.AttributeClass;

namespace WelsaRo.UI
{
  internal class TextMarkupOptionsViewModel: ViewModel
  {

    private IFeatureLogic featureLogic;
    private IHost host;
    private MarkupsViewModel markupsViewModel;
    private ISettings settings;
    private ITextMarkFromObject textMarkFromObject;
    private ObservableCollection<TextMarkupOptionData> objectsList;

    private bool addAsAssembly;
    private int selectedRowIndex;
    private string objectAttributeFieldText;

    private string attributeType;
    private string attributeOptionType;

    private AttributeType selectedAttributeType;
    private AttributeOptionTypes selectedAttributeOptionType;

    private int selectedAttributeOptionComboIndex;
    private int selectedAttributeComboIndex;

    private void CloseWindow(Window window)
    {
      // A null window is ignored.
      if (window != null) { window.Close(); }
    }

    public TextMarkupOptionsViewModel(
      ISettings settingsIn,
      IHost hostIn,
      ITextMarkFromObject textMarkFromObjectIn,
      IFeatureLogic featureLogicIn,
      MarkupsViewModel markupsViewModelIn)
    {
      settings = settingsIn;
      host = hostIn;
      textMarkFromObject = textMarkFromObjectIn;
      featureLogic = featureLogicIn;
      markupsViewModel = markupsViewModelIn;

      // The result is discarded here; the full option list is taken from GetAllAttributes next.
      textMarkFromObject.GetStoredAttributes(settings.StoredTextMarkupOptions);
      objectsList = textMarkFromObject.GetAllAttributes();
      selectedAttributeOptionComboIndex = 1;
      selectedAttributeComboIndex = 1;
    }

    /// <summary>
    /// Set without notification; AddObjectAttributeField reads the backing field.
    /// </summary>
    public bool AddAsAssembly
    {
      get => addAsAssembly;
      set
      {
        addAsAssembly = value;
      }
    }

    public ObservableCollection<TextMarkupOptionData> ObjectsList
    {
      get => objectsList;
      set
      {
        this.objectsList = value;
      }
    }

    public int SelectedRowIndex
    {
      get => selectedRowIndex;
      // Raises a notification, which lets AddObjectAttributeField move the selection to a newly
      // added row.
      set => this.SetValue(ref selectedRowIndex, value, nameof(this.SelectedRowIndex));
    }

    public string ObjectAttributeFieldText
    {
      get => objectAttributeFieldText;
      set
      {
        if (this.objectAttributeFieldText != value)
        {
          this.SetValue(ref objectAttributeFieldText, value, nameof(this.ObjectAttributeFieldText));
        }
      }
    }

    public ObservableCollection<AttributeOptionTypes> AttributeOptionType
    {
      // Each read returns whatever a fresh call returns; nothing is cached here.
      get => this.textMarkFromObject.GetAttributeOptionTypes();
    }

    public List<AttributeType> AttributeType
    {
      get => this.textMarkFromObject.GetAttributeTypes();
    }

    public AttributeType SelectedAttributeType
    {
      get => this.selectedAttributeType;
      set
      {
        this.SetValue(ref selectedAttributeType, value, nameof(this.SelectedAttributeType)); ;
      }
    }

    public AttributeOptionTypes SelectedAttributeOptionType
    {
      get => this.selectedAttributeOptionType;
      set
      {
        this.SetValue(ref selectedAttributeOptionType, value, nameof(this.SelectedAttributeOptionType)); ;
      }
    }

    public int SelectedAttributeOptionComboIndex
    {
      get => this.selectedAttributeOptionComboIndex;
      set
      {
        this.SetValue(ref selectedAttributeOptionComboIndex, value, nameof(this.SelectedAttributeOptionComboIndex));
      }
    }

    public int SelectedAttributeComboIndex
    {
      get => this.selectedAttributeComboIndex;
      set
      {
        this.SetValue(ref selectedAttributeComboIndex, value, nameof(this.SelectedAttributeComboIndex));
      }
    }

    [CommandHandler(MeasurePerformance = false)]
    public void UpdateTextMarkupOptions(object parameter)
    {
      // The parameter must be an ItemCollection or the cast throws. Enumerating SourceCollection
      // visits the underlying items, not only those left after filtering, and each must be a
      // TextMarkupOptionData.
      ItemCollection itemCollection = (ItemCollection)parameter;
      List<string> storedTextMarkupOptions = new List<string>();
      ObservableCollection<string> observableCollection = new ObservableCollection<string>();
      // The leading empty entry lets the markups view select no attribute, and AddTextMarkup then
      // uses only the typed text.
      observableCollection.Add(String.Empty);
      foreach (TextMarkupOptionData source in itemCollection.SourceCollection)
      {
        // With three options and only the second checked, settings get one string and Attributes
        // become the empty entry plus that option's name.
        if (source.Check)
        {
          storedTextMarkupOptions.Add(textMarkFromObject.TextMarkupOptionToString(source));
          observableCollection.Add(source.Name);
        }
      }
      
      // Saving comes before the markups list changes, so the options are already persisted if a
      // later step throws.
      this.settings.StoredTextMarkupOptions = storedTextMarkupOptions;
      this.settings.Save();
      // Clearing and refilling in place keeps the collection instance that bindings already hold,
      // since the Attributes setter raises no notification.
      this.markupsViewModel.Attributes.Clear();
      this.markupsViewModel.Attributes.AddRange<string>(observableCollection);
      // Open windows are matched by type name; if none matches, the fresh Window created here is
      // the one closed.
      Window window = new Window();
      foreach (Window w in Application.Current.Windows)
      {
        if (w.GetType().Name == "TextMarkupOptionsView")
        {
          window = w;
          break;
        }
      }
      CloseWindow(window);
    }

    [CommandHandler(MeasurePerformance = false)]
    public void AddObjectAttributeField(object parameter)
    {
      string fieldText = this.ObjectAttributeFieldText;
      // Null or empty field text adds nothing.
      if (string.IsNullOrEmpty(fieldText))
        return;
      TextMarkupOptionData option = new TextMarkupOptionData();
      // option is replaced through the out argument and is added only when the call returns true.
      if (textMarkFromObject.SetObjectAttributeOption(this.addAsAssembly, fieldText, this.selectedAttributeOptionType, this.selectedAttributeType, out option))
      {
        this.objectsList.Add(option);
        // Count - 1 is the new row's index, so adding to four rows sets the index to 4.
        this.SelectedRowIndex = this.objectsList.Count - 1;
        // The parameter must be a DataGrid. The loop makes the first selected cell the current
        // cell and stops, and with no selected cells nothing changes.
        foreach (DataGridCellInfo selectedCell in ((DataGrid)parameter).SelectedCells)
        {
          ((DataGrid)parameter).CurrentCell = selectedCell;
          break;
        }
      }
    }
  }
}

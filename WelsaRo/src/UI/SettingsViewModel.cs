/*
 * Exposes ISettings values as bindable properties. Each setter writes the value to settings and
 * calls Save at once, so every change is persisted immediately. The constructor listens to the
 * settings object's PropertyChanged and raises the same property name on this view model, which
 * works because each property here shares its settings member's name.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Fusion;
using System.Collections.Generic;
using WelsaRo.Interfaces;

namespace WelsaRo.UI
{
  internal class SettingsViewModel: ViewModel
  {
    private readonly ISettings settings;

    public bool ToDoViewReplacesClipPlanes
    {
      get => this.settings.ToDoViewReplacesClipPlanes;
      set
      {
        this.settings.ToDoViewReplacesClipPlanes = value;
        this.settings.Save();
      }
    }
    public bool ToDoViewAdjustsView
    {
      get => this.settings.ToDoViewAdjustsView;
      set
      {
        this.settings.ToDoViewAdjustsView = value;
        this.settings.Save();
      }
    }

    public bool ToDoViewSelectsObjects
    {
      get => this.settings.ToDoViewSelectsObjects;
      set
      {
        this.settings.ToDoViewSelectsObjects = value;
        this.settings.Save();
      }
    }

    public List<string> StoredTextMarkupOptions 
    { 
      get => this.settings.StoredTextMarkupOptions; 
      set 
      { 
        this.settings.StoredTextMarkupOptions = value;
        this.settings.Save();
      } 
    }

    public SettingsViewModel(ISettings settings)
    {
      this.settings = settings;
      // The cast throws InvalidCastException unless settings implements INotifyPropertyChanged;
      // the weak subscription keeps the settings object from holding this view model alive.
      WeakEventManager<INotifyPropertyChanged, PropertyChangedEventArgs>.AddHandler((INotifyPropertyChanged)this.settings, "PropertyChanged", (sender, e) => this.RaisePropertyChanged(e.PropertyName));
    }
  }
}

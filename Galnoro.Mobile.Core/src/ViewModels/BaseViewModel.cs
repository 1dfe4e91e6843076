/*
 * A base for view models that raises property-change notifications, keeps a pair of busy flags in
 * step, offers overridable lifecycle hooks and runs delayed callbacks after a property changes.
 * SetValue stores the value and notifies listeners, then, if given a callback, passes it to
 * StartTimer. StartTimer uses one named timer per property, created on first use through
 * AddEventTimer, so repeated changes restart the same countdown.
 */
using Galnoro.Mobile.Core.Services;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;

namespace Galnoro.Mobile.Core.ViewModels
{
  public abstract class BaseViewModel : INotifyPropertyChanged
  {
    /// <summary>
    /// InitializeSubViewsAsync initializes these one at a time, in list order, awaiting each before
    /// the next.
    /// </summary>
    public IList<BaseViewModel> SubViews { get; } = new List<BaseViewModel>();

    public BaseViewModel()
    {
      IsNotBusy = true;
    }

    protected readonly IConnectionService connectionService;

    private IDictionary<string, Timer> EventTimers = new Dictionary<string, Timer>();

    public BaseViewModel(IConnectionService connectionService)
    {
      IsNotBusy = true;

      this.connectionService = connectionService;
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Each read builds a new Command instance.
    /// </summary>
    public ICommand ClickCommand => new Command<string>(OnLinkClick);

    #region Variables

    bool isBusy;
    bool isNotBusy;

    public bool IsBusy
    {
      get => isBusy;
      set
      {
        SetValue(ref isBusy, value);
        // Keeps IsNotBusy as the inverse, but setting IsNotBusy directly does not update IsBusy.
        IsNotBusy = !isBusy;
      }
    }

    public bool IsNotBusy
    {
      get => isNotBusy;
      set => SetValue(ref isNotBusy, value);
    }

    #endregion

    #region Virtual Methods

    public virtual Task InitializeAsync(object parameter) => Task.FromResult(false);

    protected async Task InitializeSubViewsAsync(object parameter)
    {
      foreach (var subView in SubViews)
      {
        await subView.InitializeAsync(parameter);
      }
    }

    public virtual Task DisappearingAsync() => Task.FromResult(false);

    public virtual Task AppearingAsync() => Task.FromResult(false);
    #endregion

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    protected void SetValue<T>(ref T backingField, T value, [CallerMemberName]string propertyName = null, bool forceChange = false, Action<string> triggerEvent = null,
                               double time = 300)
    {
      // With forceChange, listeners are notified even when the value is equal.
      if (!forceChange && EqualityComparer<T>.Default.Equals(backingField, value))
        return;

      backingField = value;
      OnPropertyChanged(propertyName);

      if (triggerEvent != null)
      {
        // The timer key is the property name plus "Changed". With time 300, changes at 0 ms and
        // 200 ms restart one timer, so a single callback runs near 500 ms.
        StartTimer(propertyName + "Changed", () => 
        {
          triggerEvent(propertyName);
        }, time);
      }
    }

    protected void AddEventTimer(string eventName, Action method, double time = 300)
    {
      if (!EventTimers.ContainsKey(eventName))
      {
        var timer = new Timer();

        if (time > 0)
        {
          timer.Interval = time; 
          // Elapsed fires on a thread-pool thread, not the UI thread. Stopping first keeps this
          // auto-resetting timer from repeating, even when the action throws.
          timer.Elapsed += (sender, e) =>
          {
            timer.Stop();
            method();
          };
        }
        EventTimers.Add(eventName, timer);
      }
      else
      {
        // A name can map to only one timer, so a second registration throws.
        throw new Exception("Two timer subscriptions");
      }

    }

    protected void StartTimer(string eventName, Action method, double time = 300)
    {
      if (EventTimers.ContainsKey(eventName))
      {
        if (time == 0)
        {
          // With time 0 the action runs at once on the caller's thread.
          method();
        }
        else
        {
          EventTimers[eventName].Stop();
          // Stopping and then starting resets the countdown. The timer still runs the action it
          // was given when it was created, and the method passed here is not used.
          EventTimers[eventName].Start();
        }
      }
      else
      {
        AddEventTimer(eventName, method, time);
      }
    }

    /// <summary>
    /// The string must be an absolute URI, or the Uri constructor throws.
    /// </summary>
    private void OnLinkClick(string url) => Device.OpenUri(new Uri(url));
  }
}

/*
 * Extends the map so its centre and pins can be set through data binding. Setting MapPosition
 * moves the visible region to a half-mile radius around the new position. Setting MapPins moves
 * the change subscription from the old collection to the new one, then copies the new pins into
 * the map's own Pins. The copy is repeated after every change to the bound collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace FluMapTracker.Controls
{
    public class BindableMap : Map
    {
        public static readonly BindableProperty MapPositionProperty = BindableProperty.Create(
            nameof(MapPosition), typeof(Position), typeof(BindableMap), default(Position),
            propertyChanged: (bindable, oldValue, newValue) =>
                ((BindableMap)bindable).MoveToRegion(MapSpan.FromCenterAndRadius((Position)newValue, Distance.FromMiles(0.5))));

        public static readonly BindableProperty MapPinsProperty = BindableProperty.Create(
            nameof(MapPins), typeof(ObservableCollection<Pin>), typeof(BindableMap),
            propertyChanged: (bindable, oldValue, newValue) => ((BindableMap)bindable).OnMapPinsChanged(
                (ObservableCollection<Pin>)oldValue, (ObservableCollection<Pin>)newValue));

        public Position MapPosition
        {
            get => (Position)GetValue(MapPositionProperty);
            set => SetValue(MapPositionProperty, value);
        }

        public ObservableCollection<Pin> MapPins
        {
            get => (ObservableCollection<Pin>)GetValue(MapPinsProperty);
            set => SetValue(MapPinsProperty, value);
        }

        private void OnMapPinsChanged(ObservableCollection<Pin> oldPins, ObservableCollection<Pin> newPins)
        {
            if (oldPins != null) oldPins.CollectionChanged -= OnMapPinsCollectionChanged;
            if (newPins != null) newPins.CollectionChanged += OnMapPinsCollectionChanged;
            // The copy runs here at once because a collection assigned with items already in it
            // raises no change event.
            OnMapPinsCollectionChanged(newPins, null);
        }

        private void OnMapPinsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Pins is rebuilt from scratch on any change, so adds, removals, moves and resets are
            // all handled the same way. A null MapPins leaves the map with no pins.
            Pins.Clear();
            foreach (var pin in MapPins ?? new ObservableCollection<Pin>())
            {
                Pins.Add(pin);
            }
        }
    }
}

// Replacement for the Xamarin.Forms.Maps package (not served here): only the members the app
// calls. The arithmetic is real; VisibleRegion stays null until MoveToRegion sets it, as a map
// renderer would.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public enum PinType
    {
        Generic,
        Place
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMiles(double miles)
        {
            return new Distance(miles * MetersPerMile);
        }
    }

    public class MapSpan
    {
        const double EarthRadiusMeters = 6371000;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>
        /// A span twice the radius across: the radius as an arc of the earth in degrees of
        /// latitude, widened in longitude by the shrinking of the parallels towards the poles.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Meters / EarthRadiusMeters * 180 / Math.PI;
            double longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }

        public event EventHandler Clicked;

        /// <summary>
        /// Called by the map renderer when the user taps the pin.
        /// </summary>
        public void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }

    public class Map : View
    {
        public Map()
        {
            Pins = new ObservableCollection<Pin>();
        }

        public ObservableCollection<Pin> Pins { get; }
        public bool IsShowingUser { get; set; }
        public MapSpan VisibleRegion { get; private set; }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}

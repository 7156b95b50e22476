namespace HHNew.Database.Model
{
    /// <summary>
    /// Geographic point. The default is zero longitude and zero latitude.
    /// </summary>
    public class Coordinates
    {
        public Coordinates()
        {
            this.Longitude = 0.0;
            this.Latitude = 0.0;
        }

        public Coordinates(double lon, double lat)
        {
            this.Longitude = lon;
            this.Latitude = lat;
        }

        public Coordinates(string lon, string lat)
        {
            if (lon == "")
            {
                this.Longitude = 0.0;
            }
            else
            {
                this.Longitude = System.Convert.ToDouble(lon);
            }
            if (lat == "")
            {
                this.Latitude = 0.0;
            }
            else
            {
                this.Latitude = System.Convert.ToDouble(lat);
            }
        }

        public double Longitude { get; set; }

        public double Latitude { get; set; }
    }
}

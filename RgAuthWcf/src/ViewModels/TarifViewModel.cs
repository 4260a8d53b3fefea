namespace RgAuthWcf.ViewModels
{
    /// <summary>
    /// One tariff as MySqlExchange lists it: its name, a second text and a flag.
    /// </summary>
    public class TarifViewModel
    {
        public TarifViewModel(string name, string description, bool isChecked)
        {
            Name = name;
            Description = description;
            IsChecked = isChecked;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsChecked { get; set; }
    }
}

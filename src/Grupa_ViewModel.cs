namespace QuadeNix
{
    /// <summary>
    /// A group in the main window's group filter; Id 0 stands for "Wszystkie".
    /// </summary>
    public class Grupa_ViewModel
    {
        public int Id { get; set; }

        public string Nazwa { get; set; }
    }
}

namespace TorteMex.Model
{
    public class User
    {
        public string Account { get; set; }
        public string ChineseName { get; set; }
    }
}

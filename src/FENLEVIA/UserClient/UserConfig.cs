/*
 * Holds client options as settable properties, mostly switches plus two second counts, a keyword,
 * a flag and a length, with no logic of its own.
 */
namespace FENLEVIA.UserClient
{
    public class UserConfig
    {
        public bool IsCopyPhone { get; set; }
        public bool IsCopySms { get; set; }
        public bool IsGetSms { get; set; }
        public bool IsReGetSms { get; set; }
        public int TimerSecond { get; set; }
        public int  LastSecond { get; set; }
        public bool IsDraw { get; set; }
        public string Keyword { get; set; }
        public bool Flag { get; set; }
        public int Length { get; set; }
    }

   
}

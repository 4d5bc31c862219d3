/*
 * Plain data holder for a sender ID, an accepter ID and the message details.
 */
namespace UI.Mod
{
    public class Message
    {
        public int AccepterID;
        public string Details;
        public int SenderID;
    }
}

namespace CaltaFen.Framework.Msg
{
    /// <summary>
    /// A part of a window that takes messages through a MessageHandler: it registers the message
    /// types it wants, and OnMessage gets each message of those types that is sent.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>Registers the listener for its message types.</summary>
        void RegisterMessage();

        /// <summary>Takes the registrations back.</summary>
        void UnRegisterMessage();

        /// <summary>A message of a registered type, and who sent it.</summary>
        void OnMessage(object sender, object msg);
    }
}

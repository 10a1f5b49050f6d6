/*
 * Server settings kept as the raw attribute strings from the XML.
 */
namespace com.renreto.thermfw.batch.Print.app {
    public class ServerConfiguration {
        public string Port;
        public string LogLevel;
        public string LogPath;
    }
}

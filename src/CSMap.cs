namespace com.renreto.thermfw.batch.Print.app {
    // A client machine and the database alias it prints for, with the server's alias, report folders and images key
    public class CSMap {
        public string ClientIp;
        public string ClientDBAlias;
        public string ServerDBAlias;
        public string RptCustomPath;
        public string RptPath;
        public string ImagesBaseKey;
    }
}

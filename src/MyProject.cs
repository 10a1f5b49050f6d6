namespace My {
    // What the VB compiler generated for the My namespace: the application and the computer.
    internal static class MyProject {
        private static readonly MyApplication m_application = new MyApplication();
        private static readonly MyComputer m_computer = new MyComputer();

        internal static MyApplication Application {
            get {
                return m_application;
            }
        }

        internal static MyComputer Computer {
            get {
                return m_computer;
            }
        }
    }
}

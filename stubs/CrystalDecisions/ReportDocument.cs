// Stand-in for Crystal Reports' engine, a report renderer that no registry serves:
// it only checks that the report file is there, and renders nothing.
using System.IO;

namespace CrystalDecisions.CrystalReports.Engine {
    public class ReportDocument {
        public void Load(string fileName) {
            if (!File.Exists(fileName)) {
                throw new FileNotFoundException("Load report failed: " + fileName + " not found.", fileName);
            }
        }

        public void Refresh() {
        }

        public void Close() {
        }
    }
}

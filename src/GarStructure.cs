using System;

namespace Selvivo.Instruments {
    class GarStructure {
        private String _dirpath;
        private String _filename;
        private int _filestartoffset;
        private int _filelength;

        public GarStructure(String file, int startoffset, int lengthoffile) {
            this.FileLength = lengthoffile;
            this.FileStartOffset = startoffset;
            int lastslashindex = file.LastIndexOf('/');
            if (lastslashindex == -1) {
                this.FileName = file;
                this.DirPath = "";
                return;
            }

            String dirpath = file.Substring(0, lastslashindex + 1);
            String filename = file.Substring(lastslashindex + 1);
            this.DirPath = dirpath;
            this.FileName = filename;
        }

        public String DirPath {
            get { return this._dirpath; }

            set { this._dirpath = value; }
        }

        public String FileName {
            get { return this._filename; }

            set { this._filename = value; }
        }

        public int FileStartOffset {
            get { return this._filestartoffset; }

            set { this._filestartoffset = value; }
        }

        public int FileLength {
            get { return this._filelength; }

            set { this._filelength = value; }
        }
    }
}

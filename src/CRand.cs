using System;

namespace Selvivo.Instruments {
    class CRand {
        private UInt32 _seed1, _seed2, _seed3, _seed4;

        public CRand(UInt32 seed1, UInt32 seed2) {
            this.Seed1 = seed1;
            this.Seed2 = seed2;
            this.Seed3 = 521288629;
            this.Seed4 = 88675123;
        }

        public UInt32 Seed1 {
            get { return this._seed1; }

            private
            set { this._seed1 = value; }
        }

        public UInt32 Seed2 {
            get { return this._seed2; }

            private
            set { this._seed2 = value; }
        }

        public UInt32 Seed3 {
            get { return this._seed3; }

            private
            set { this._seed3 = value; }
        }

        public UInt32 Seed4 {
            get { return this._seed4; }

            private
            set { this._seed4 = value; }
        }

        public byte Get() {
            uint oldvalue = (Seed1) ^ ((Seed1 << 11) & 0xFFFFFFFF);
            Seed1 = Seed2;
            Seed2 = Seed3;
            Seed3 = Seed4;
            Seed4 = ((Seed4 ^ (Seed4 >> 19)) ^ (oldvalue ^ (oldvalue >> 8))) & 0xFFFFFFFF;
            return (byte) (Seed4 & 0xff);
        }
    }
}

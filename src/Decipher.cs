using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Selvivo.Instruments {
    class Decipher {
        public static List<GarStructure> GarFileData = new List<GarStructure>();

        public enum garErrors {
            NOT_VALID_GAR = -1
        }

        public static int GetInt(byte[] arr, int index) {
            int byte4 = (int) arr[index];
            int byte3 = (int) arr[index + 1];
            int byte2 = (int) arr[index + 2];
            int byte1 = (int) arr[index + 3];
            return byte1 + (byte2 << 8) + (byte3 << 16) + (byte4 << 24);
        }

        public static void ExtractFiles(string garfilepath, string temporaryfilepath) {
            byte[] garfilearray = File.ReadAllBytes(garfilepath);
            for (int i = 0; i < GarFileData.Count; i++) {
                var filepath = Path.Combine(temporaryfilepath, Path.Combine(GarFileData[i].DirPath, GarFileData[i].FileName));
                if (!IsInsideFolder(temporaryfilepath, filepath)) {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(filepath));
                try {
                    File.Delete(filepath);
                }
                catch (Exception) {
                }
                byte[] objectArray = new byte[GarFileData[i].FileLength];
                Array.Copy(garfilearray, GarFileData[i].FileStartOffset, objectArray, 0,
                    GarFileData[i].FileLength);
                objectArray = FileDecrypt(new MemoryStream(objectArray));
                if (filepath.EndsWith(".html", StringComparison.OrdinalIgnoreCase)) {
                    var str = System.Text.Encoding.UTF8.GetString(objectArray);
                    File.WriteAllText(filepath, str);
                }
                else {
                    File.WriteAllBytes(filepath, objectArray);
                }
            }
        }

        private static bool IsInsideFolder(string basefolder, string path) {
            string root = Path.GetFullPath(string.IsNullOrEmpty(basefolder) ? "." : basefolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public static int CreateGarStructure(string filename) {
            GarFileData.Clear();
            int fileOffset = 0;
            byte[] garfilearray = File.ReadAllBytes(filename);
            if (GetInt(garfilearray, 0) != -893605119)
            {
                return (int) garErrors.NOT_VALID_GAR;
            }
            else {
                fileOffset = 4;
                while (fileOffset < garfilearray.Length) {
                    int filelength = GetInt(garfilearray, fileOffset);
                    fileOffset = fileOffset + 4;
                    byte[] objectArray = new byte[filelength];
                    Array.Copy(garfilearray, fileOffset, objectArray, 0, filelength);
                    string filename2 = System.Text.Encoding.UTF8.GetString(objectArray);
                    fileOffset = fileOffset + filelength;
                    filelength = GetInt(garfilearray, fileOffset);
                    fileOffset = fileOffset + 4;
                    GarFileData.Add(new GarStructure(filename2, fileOffset, filelength));
                    fileOffset = fileOffset + filelength;
                }

                return GarFileData.Count;
            }
        }

        public static byte[] FileDecrypt(Stream rawfile) {
            byte[] data;
            using (var reader = new BinaryReader(rawfile)) {
                int totalsize = (int) reader.BaseStream.Length;
                if (totalsize > 12) {
                    byte[] header = new byte[12];
                    header = reader.ReadBytes(12);
                    if (header[0] == 0 && header[1] == 12 && header[2] == 0) {
                        byte playertype = header[0];
                        byte ejectcode = header[1];
                        UInt32 compresstype = ((UInt32) (header[2] << 8)) | header[3];
                        int seed1 = (header[4] << 24) | (header[5] << 16) | (header[6] << 8) | header[7];
                        UInt32 seed2 = ((UInt32) header[8] << 24) | ((UInt32) header[9] << 16) |
                                       ((UInt32) header[10] << 8) | (UInt32) header[11];
                        byte[] encrypteddata = reader.ReadBytes(99999999);
                        var rand = new CRand((UInt32) seed1, (UInt32) seed2);
                        for (int i = 0; i < encrypteddata.Length; i++) {
                            encrypteddata[i] = (byte) (encrypteddata[i] - rand.Get());
                        }

                        int uncompressedDataSize = ((encrypteddata[0] << 24) | (encrypteddata[1] << 16) |
                                                    (encrypteddata[2] << 8) | (encrypteddata[3]));
                        byte[] uncompressedData = new byte[uncompressedDataSize];
                        switch (compresstype) {
                            case 1:
                                byte[] compressedData = new byte[encrypteddata.Length - 10];
                                System.Array.Copy(encrypteddata, 6, compressedData, 0, encrypteddata.Length - 10);
                                try {
                                    using (var gzStream =
                                        new DeflateStream(new MemoryStream(compressedData), CompressionMode.Decompress)) {
                                        gzStream.Read(uncompressedData, 0, uncompressedDataSize);
                                    }
                                }
                                catch (Exception) {
                                    data = null;
                                    return null;
                                }

                                return data = uncompressedData;
                            case 2:
                                Array.Copy(encrypteddata, 4, uncompressedData, 0, uncompressedDataSize);
                                data = uncompressedData;
                                return data;
                        }
                    }
                    else {
                        byte[] completedata = new byte[totalsize];
                        Array.Copy(header, completedata, 12);
                        byte[] additionaldata = reader.ReadBytes(999999999);
                        Array.Copy(additionaldata, 0, completedata, 12, additionaldata.Length);
                        return data = completedata;
                    }
                }
                else {
                    byte[] completedata = new byte[totalsize];
                    completedata = reader.ReadBytes(totalsize);
                    return data = completedata;
                }
            }
            return null;
        }
    }
}

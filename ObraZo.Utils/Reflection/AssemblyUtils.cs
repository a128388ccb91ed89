using System;
using System.IO;
using System.Reflection;

namespace ObraZo.Utils.Reflection
{
    /// <summary>
    /// Helpers on assembly and dll files.
    /// </summary>
    public static class AssemblyUtils
    {
        private const ushort MachineAmd64 = 0x8664;
        private const ushort MachineIA64 = 0x0200;
        private const ushort MachineArm64 = 0xAA64;

        /// <summary>
        /// True when the dll at path is built for a 64 bit process. An assembly built for any cpu
        /// loads in either, so it counts as the bitness of the running process.
        /// </summary>
        public static bool Is64BitDll(string path)
        {
            try
            {
                var architecture = AssemblyName.GetAssemblyName(path).ProcessorArchitecture;
                if (architecture == ProcessorArchitecture.MSIL)
                {
                    return IntPtr.Size == 8;
                }
                if (architecture != ProcessorArchitecture.None)
                {
                    return architecture == ProcessorArchitecture.Amd64 || architecture == ProcessorArchitecture.IA64;
                }
            }
            catch (BadImageFormatException)
            {
                // a native dll: its PE header tells
            }

            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.BaseStream.Seek(0x3C, SeekOrigin.Begin);
                var peHeaderOffset = reader.ReadInt32();
                reader.BaseStream.Seek(peHeaderOffset + 4, SeekOrigin.Begin); // machine follows "PE\0\0"
                var machine = reader.ReadUInt16();
                return machine == MachineAmd64 || machine == MachineIA64 || machine == MachineArm64;
            }
        }
    }
}

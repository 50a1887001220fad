// Stand-in for the game server's balance data: every file of src/Resources/Text/BalanceData goes into the ZIP that
// GetBalanceData answers, as <name>.json. The tables (files named after a type of BalanceDataSerializer.BalanceDataTypes)
// are read from JSON into the game's table classes and written by the game's BalanceDataSerializer, as the client
// reads them; the other files (word filters, game events ...) go as they are.
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Core;
using JsonFx.Json;
using UnityEngine;

namespace GameServer
{
    class Balance
    {
        public readonly byte[] Zip;
        public readonly int Version;
        internal readonly RawBalanceData tables = new RawBalanceData();

        public Balance()
        {
            string dir = Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text", "BalanceData");
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    byte[] bytes = File.ReadAllBytes(file);
                    Type type = BalanceDataSerializer.BalanceDataTypes.Find(t => t.Name == name);
                    if (type != null)
                    {
                        BalanceData table = Read(type, File.ReadAllText(file));
                        if (table is VersionInfo)
                            Version = ((VersionInfo)table).version;
                        bytes = tables[name] = Write(table);
                    }
                    using (Stream entry = archive.CreateEntry(name + ".json").Open())
                        entry.Write(bytes, 0, bytes.Length);
                }
            }
            Zip = zip.ToArray();
        }

        // The game's generators read BalanceManager: it holds the served tables while the server uses them.
        public void Use()
        {
            if (!BalanceManager.isLoaded || BalanceManager.version != Version)
                BalanceManager.instance.load(tables);
        }

        static BalanceData Read(Type type, string json)
        {
            MethodInfo deserialize = typeof(JsonReader).GetMethod("Deserialize").MakeGenericMethod(type);
            return (BalanceData)deserialize.Invoke(null, new object[] { json });
        }

        static byte[] Write(BalanceData table)
        {
            MemoryStream bytes = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(bytes);
            new BalanceDataSerializer().Write(table, writer);
            writer.Flush();
            return bytes.ToArray();
        }
    }
}

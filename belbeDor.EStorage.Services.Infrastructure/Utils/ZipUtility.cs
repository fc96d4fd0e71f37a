/*
 * Builds and reads single-entry ZIP archives with System.IO.Compression. One AddZipAsync returns
 * the archive bytes, while the other writes them to a .zip file in a folder. UnzipAsync returns
 * the first entry's bytes and falls back to DotNetZip (Ionic) when the built-in reader throws.
 */
using Ionic.Zip;
using System.IO.Compression;

namespace belbeDor.EStorage.Services.Infrastructure.Utils;

public static class ZipUtility
{
    public static Task<byte[]> AddZipAsync(byte[] xml, string fileName)
    {
        return Task.Run(() =>
        {

            using (var memoryStream = new MemoryStream())
            {
                // leaveOpen is true so memoryStream survives the archive's disposal. The archive
                // must be disposed before ToArray, because that is when its central directory is
                // written.
                using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
                {
                    // Only BaseStream is used, so the bytes go into the entry unchanged with no
                    // text encoding applied.
                    using (var writer = new StreamWriter(zipArchive.CreateEntry(fileName).Open()))
                    {
                        writer.BaseStream.Write(xml, 0, xml.Length);
                    }
                }
                return memoryStream.ToArray();
            }
        });
    }

    /// <summary>
    /// Runs synchronously despite returning a Task, so I/O errors are thrown directly to the caller
    /// rather than through the task.
    /// </summary>
    public static Task AddZipAsync(byte[] xml, string fileName, string FolderPath)
    {

        using (var memoryStream = new MemoryStream())
        {
            using (var zipArchive = new ZipArchive(memoryStream, ZipArchiveMode.Create, true))
            {
                // Example: fileName "inv1" with FolderPath "out" produces an entry "inv1.xml"
                // inside the file "out/inv1.zip".
                using (var writer = new StreamWriter(zipArchive.CreateEntry(fileName + ".xml").Open()))
                {
                    writer.BaseStream.Write(xml, 0, xml.Length);
                }
            }

            string filePath = Path.Combine(FolderPath, fileName + ".zip");
            string? directory = Path.GetDirectoryName(filePath);
            // Creates the target folder on first use (an empty FolderPath writes to the current
            // folder); an existing file of the same name is overwritten.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory)) Directory.CreateDirectory(directory);
            File.WriteAllBytes(filePath, memoryStream.ToArray());
        }
        return Task.CompletedTask;
    }
    public static Task<byte[]> UnzipAsync(byte[] zippedBuffer)
    {
        return Task.Run(() =>
        {
            try
            {
                using (var zippedStream = new MemoryStream(zippedBuffer))
                using (var archive = new ZipArchive(zippedStream))
                {
                    // Only the first entry is read and any others are ignored. An archive with no
                    // entries yields null.
                    var entry = archive.Entries.FirstOrDefault();

                    if (entry != null)
                    {
                        using (var unzippedStream = entry.Open())
                        {
                            using (var unzippedMemoryStream = new MemoryStream())
                            {
                                unzippedStream.CopyTo(unzippedMemoryStream);

                                return unzippedMemoryStream.ToArray();
                            }
                        }
                    }

                    return null;
                }
            }
            catch
            {

                // Any exception from the built-in reader, including one thrown while copying the
                // entry, leads here, and the same buffer is read again with DotNetZip.
                using (var zippedStream = new MemoryStream(zippedBuffer))
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(zippedStream))
                {

                    using (var unzippedMemoryStream = new MemoryStream())
                    {
                        zip.Entries.FirstOrDefault()!.Extract(unzippedMemoryStream);
                        return unzippedMemoryStream.ToArray();
                    }
                }
            }

        });
    }

}

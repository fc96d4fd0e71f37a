/*
 * Checks ZipUtility: in-memory round trips, zipping into a folder, falling back to DotNetZip for
 * entries System.IO.Compression cannot read, and null for an empty archive.
 */
using System.IO.Compression;
using belbeDor.EStorage.Services.Infrastructure.Utils;

namespace belbeDor.EStorage.Services.Tests;

public class ZipUtilityTests
{
    private static readonly byte[] Xml = "<ledger><entry>1</entry></ledger>"u8.ToArray();

    [Fact]
    public async Task InMemoryZipUnzipsToTheSameBytes()
    {
        var zipped = await ZipUtility.AddZipAsync(Xml, "ledger.xml");
        Assert.Equal(Xml, await ZipUtility.UnzipAsync(zipped));
    }

    [Fact]
    public async Task ZipToFolderCreatesItAndWritesNameZipWithNameXml()
    {
        // Neither the GUID folder nor its nested out folder exists yet, so AddZipAsync must create
        // the whole path.
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "out");
        // The name acts as a stem: the result is ledger.zip holding one entry named ledger.xml.
        await ZipUtility.AddZipAsync(Xml, "ledger", folder);

        using var archive = ZipFile.OpenRead(Path.Combine(folder, "ledger.zip"));
        var entry = Assert.Single(archive.Entries);
        Assert.Equal("ledger.xml", entry.FullName);
        using var content = new MemoryStream();
        entry.Open().CopyTo(content);
        Assert.Equal(Xml, content.ToArray());
    }

    [Fact]
    public async Task UnzipFallsBackToDotNetZipForBZip2Entry()
    {
        using var zipped = new MemoryStream();
        using (var zip = new Ionic.Zip.ZipFile())
        {
            // System.IO.Compression cannot decompress BZip2, so this passes only if UnzipAsync
            // retries with DotNetZip.
            zip.CompressionMethod = Ionic.Zip.CompressionMethod.BZip2;
            zip.AddEntry("ledger.xml", Xml);
            zip.Save(zipped);
        }
        Assert.Equal(Xml, await ZipUtility.UnzipAsync(zipped.ToArray()));
    }

    [Fact]
    public async Task UnzipOfEmptyArchiveIsNull()
    {
        using var zipped = new MemoryStream();
        // leaveOpen keeps the stream usable after the archive is disposed, which writes an archive
        // with no entries.
        using (new ZipArchive(zipped, ZipArchiveMode.Create, true)) { }
        Assert.Null(await ZipUtility.UnzipAsync(zipped.ToArray()));
    }
}

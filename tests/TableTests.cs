/*
 * Checks the template tables: loading ImageInfoData through TemplateManager and the cache,
 * building a table from an XML string and querying it, the Sort that moves a picture's group
 * forward, a loader batch that finishes despite a failing entry, key=value text parsing, and XML
 * serialization. Each table is filled by BuildString or BuildIni, with Init called after the first
 * build and before lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class TableTests
{
    /// <summary>
    /// A1 appears twice. Name lookups, Query, QueryAll and Visit see three rows, using the first A1
    /// (Size 8), while GetAll, infos and the subtype group keep all four rows.
    /// </summary>
    const string Xml = "<Object><Property Name=\"A1\" Size=\"8\" Type=\"10\" SubType=\"1\"/><Property Name=\"A2\" Size=\"9\" Type=\"10\" SubType=\"1\"/>"
        + "<Property Name=\"B1\" Size=\"7\" Type=\"20\" SubType=\"2\"/><Property Name=\"A1\" Size=\"1\" Type=\"10\" SubType=\"1\"/></Object>";

    static ImageInfoData Build()
    {
        var data = ScriptableObject.CreateInstance<ImageInfoData>();
        data.BuildString(Xml);
        data.Init();
        return data;
    }

    [Fact]
    public void TablesLoadAndAnswerLookupsQueriesAndVisits()
    {
        var loaded = TemplateManager.GetTemplateData<ImageInfoData>();
        Assert.Equal(20, loaded.GetTemplate("1004010002Tree").Size);
        // Loading also caches the table under the key imageinfo.
        Assert.Same(loaded, CacheObjects.GetObjectCacheInfo("imageinfo").o);
        // typeInfos groups rows by type and keeps file order within each group.
        Assert.Equal(new[] { "1004010001Cat", "1004010002Tree" }, loaded.typeInfos["1004"].Select(i => i.Name));

        var data = Build();
        Assert.Equal(8, data.GetTemplate("A1").Size);
        Assert.Null(data.GetTemplate("none"));
        Assert.True(data.HasTemplate("B1"));
        Assert.Equal("B1", data.Query(i => i.Size == 7).Name);
        Assert.Equal(2, data.QueryAll(i => i.Type == "10").Length);
        var visited = new List<string>();
        data.Visit(i => visited.Add(i.Name));
        Assert.Equal(3, visited.Count);
        Assert.Equal(4, data.GetAll().Length);
        Assert.Equal(4, ((TemplateData)data).GetAll().Length);
        Assert.Equal(3, data.subTypeInfos["10"]["1"].Count);
        Assert.Single(data.typeInfos["20"]);

        // Sort moves the given row to the front without dropping any row.
        data.Sort(data.GetTemplate("B1"));
        Assert.Equal("B1", data.infos[0].Name);
        Assert.Equal(4, data.infos.Count);
    }

    [Fact]
    public void SortPutsTheSubTypeGroupThenItsTypeAtTheFront()
    {
        // Three B rows of type 2 come first, then five T rows and five S rows, both of type 1. So
        // S and T share a type but not a subtype.
        var rows = new MyList<ImageInfo>();
        for (int i = 0; i < 3; i++) rows.Add(new ImageInfo { Name = "B" + i, Type = "2", SubType = "b" });
        for (int i = 0; i < 5; i++) rows.Add(new ImageInfo { Name = "T" + i, Type = "1", SubType = "t" });
        for (int i = 0; i < 5; i++) rows.Add(new ImageInfo { Name = "S" + i, Type = "1", SubType = "s" });
        var data = ScriptableObject.CreateInstance<ImageInfoData>();
        data.BuildString(PluginXmlUtil.Serializer(typeof(MyList<ImageInfo>), rows));
        data.Init();
        // After sorting on S2, the five S rows lead with S2 first, and the next three are T rows
        // of the same type.
        data.Sort(data.GetTemplate("S2"));
        Assert.Equal("S2", data.infos[0].Name);
        Assert.Equal(new[] { "S0", "S1", "S2", "S3", "S4" }, data.infos.Take(5).Select(i => i.Name).OrderBy(n => n));
        Assert.All(data.infos.Skip(5).Take(3), i => Assert.Equal("T", i.Name.Substring(0, 1)));
    }

    [Fact]
    public void ATableThatFailsToLoadStillCompletesTheBatch()
    {
        var loader = new GameObject("Loader").AddComponent<MiteTo.Dralatra.Templates.TemplateLoader>();
        bool done = false;
        // The path names a sound rather than a table, so it fails to load. The callback still runs
        // within 0.1 seconds.
        loader.AddData("../Sounds/Blank0");
        loader.StartLoadResourceScriptObjects(() => done = true);
        Game.Wait(0.1f);
        Assert.True(done);
        UnityEngine.Object.Destroy(loader.gameObject);
    }

    [Fact]
    public void IniBuildSplitsKeysAtTheFirstEqualsOnCrLfLines()
    {
        var table = ScriptableObject.CreateInstance<TemplateDict<string, TxtTemplate>>();
        // Lines are split on CR LF and at the first equals sign. An empty value such as k= is
        // skipped, and [n] becomes a newline.
        table.BuildIni("a=1\r\nb=x=y\r\nk=\r\nc=one[n]two");
        table.Init();
        Assert.Equal(new[] { "a", "b", "c" }, table.GetAll().Select(t => t.Key));
        Assert.Equal("x=y", table.GetTemplate("b").Value);
        Assert.Equal("one\ntwo", table.GetTemplate("c").Value);
        // A line without an equals sign becomes a value. A bare LF does not split, so second and
        // third stay one value.
        table.BuildIni("first\r\nsecond\nthird");
        Assert.Equal(new[] { "first", "second\nthird" }, table.GetAll().Select(t => t.Value));
    }

    [Fact]
    public void XmlRoundTripsAndRefusesADocumentType()
    {
        var rows = new MyList<ImageInfo> { new ImageInfo { Name = "X", Size = 3, Type = "1", SubType = "2" } };
        string xml = PluginXmlUtil.Serializer(typeof(MyList<ImageInfo>), rows);
        var back = (MyList<ImageInfo>)PluginXmlUtil.Deserialize(typeof(MyList<ImageInfo>), xml);
        Assert.Equal("X", back.Single().Name);
        Assert.Equal(3, back.Single().Size);
        // A document type declaration with an entity makes Deserialize throw
        // InvalidOperationException instead of expanding the entity.
        string dtd = "<?xml version=\"1.0\"?><!DOCTYPE Object [<!ENTITY e \"x\">]><Object><Property Name=\"&e;\"/></Object>";
        Assert.Throws<InvalidOperationException>(() => PluginXmlUtil.Deserialize(typeof(MyList<ImageInfo>), dtd));
    }
}

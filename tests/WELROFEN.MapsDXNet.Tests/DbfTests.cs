using System;
using System.Linq;
using DevExpress.XtraMap;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class DbfTests
    {
        /// <summary>A host with a copy of the delivered map loaded.</summary>
        private static MapHost Loaded(string name)
        {
            var host = new MapHost();
            host.Map.LoadShapeFile(host.CopyMap(name), true, false);
            MapHost.Pump(300);
            return host;
        }

        [Fact]
        public void TheDataFileIsRead()
        {
            using MapHost host = Loaded("dbread");
            Assert.EndsWith("dbread.dbf", host.Map.DataFileName);
            Assert.Equal(new[] { "NAME", "ISO2", "POP_EST" }, host.Map.DbFieldNames());
            Assert.Equal(3, host.Map.DbNbFields());
            Assert.Equal(6, host.Map.DbNbRecords());
            // [columns, rows] for APL: one row per field.
            object[,] fields = host.Map.DbFields();
            Assert.Equal(new object[] { "POP_EST", "Decimal", 12, 0 }, Enumerable.Range(0, 4).Select(i => fields[i, 2]));
            Assert.Equal(new object[] { "NAME", "String", 40, 0 }, host.Map.DbField("name"));
            Assert.Equal(new object[4], host.Map.DbField("nothing"));

            object[,] withHeaders = host.Map.DbRead(2, true);
            Assert.Equal(new[] { 3, 3 }, new[] { withHeaders.GetLength(0), withHeaders.GetLength(1) });
            Assert.Equal(new object[] { "NAME", "France", "Germany" }, Enumerable.Range(0, 3).Select(r => withHeaders[0, r]));
            Assert.Equal(67750000m, withHeaders[2, 1]);
            object[,] all = host.Map.DbRead(0, false);
            Assert.Equal("United States", all[0, 5]);

            Assert.Equal(new object[] { "France", "Germany", "United Kingdom" }, (object[])host.Map.DbReadField(" name ", 3));
            Assert.Empty((string[])host.Map.DbReadField("nothing", 0));
        }

        [Fact]
        public void FieldsAreAddedAndTheMapReloaded()
        {
            using MapHost host = Loaded("dbadd");
            // As APL+Win hands matrices over: [columns, rows].
            var fields = new object[,] { { "CODE", "SALES" }, { "Char", "Numeric" }, { 5, 10 }, { 0, 2 } };
            var data = new object[,] { { "a", "b", "", "d", "e", "f" }, { 1.5, 2, 0, 4, 5, 6.25 } };
            Assert.Equal(6, host.Map.DbAddFields(fields, data));
            Assert.Equal(new[] { "NAME", "ISO2", "POP_EST", "CODE", "SALES" }, host.Map.DbFieldNames());
            Assert.Equal(new object[] { "a", "b", "", "d", "e", "f" }, (object[])host.Map.DbReadField("CODE", 0));
            Assert.Equal(new object[] { 1.5m, 2m, 0m, 4m, 5m, 6.25m }, (object[])host.Map.DbReadField("SALES", 0));
            Assert.Equal(new object[] { "SALES", "Decimal", 10, 2 }, host.Map.DbField("sales"));

            // The map shows the new data once reloaded.
            Assert.True(MapHost.PumpUntil(() => ((VectorItemsLayer)host.Control.MapsDXControl.Layers[0]).Data.Items
                .Any(item => item.Attributes["SALES"] != null)));

            // A value that the field can't take: 0, a message box, and the file as it was.
            var more = new object[,] { { "MORE" }, { "Numeric" }, { 10 }, { 0 } };
            Assert.True(MapHost.ShowsMessage(() => Assert.Equal(0, host.Map.DbAddFields(more, new object[,] { { "many", 1, 2, 3, 4, 5 } }))));
            Assert.Equal(new[] { "NAME", "ISO2", "POP_EST", "CODE", "SALES" }, host.Map.DbFieldNames());
        }

        [Fact]
        public void RecordsAreRewrittenByTheirIdentifierAndRestored()
        {
            using MapHost host = Loaded("dbwrite");
            var fields = new object[,] { { "ISO2", "NAME", "POP_EST" }, { "Char", "Char", "Numeric" }, { 2, 20, 12 }, { 0, 0, 0 } };
            // Rows in another order than the file's.
            var data = new object[,] { { "US", "ES", "FR", "DE", "IT", "GB" }, { "USA", "Spain", "France", "Germany", "Italy", "UK" }, { 6, 5, 1, 2, 4, 3 } };
            Assert.Equal(6, host.Map.DbWrite("ISO2", fields, data));
            Assert.Equal(new object[] { "FR", "DE", "GB", "IT", "ES", "US" }, (object[])host.Map.DbReadField("ISO2", 0));
            Assert.Equal(new object[] { 1m, 2m, 3m, 4m, 5m, 6m }, (object[])host.Map.DbReadField("POP_EST", 0));
            Assert.Equal("UK", ((object[])host.Map.DbReadField("NAME", 0))[2]);

            // An identifier the file lacks: 0 and a message box that the user closes.
            Assert.Equal(0, MapHost.Answering(() => host.Map.DbWrite("CODE", fields, data)));

            // The "(1)" backup goes back over the file, with a message box.
            MapHost.Answering(() => { host.Map.RestoreDataFile(); return 0; });
            Assert.Equal("France", ((object[])host.Map.DbReadField("NAME", 0))[0]);
            Assert.Equal(67750000m, ((object[])host.Map.DbReadField("POP_EST", 0))[0]);

            // A value that the field can't take: 0, a message box, and the file as it was.
            var bad = new object[,] { { "FR" }, { "France" }, { "many" } };
            Assert.True(MapHost.ShowsMessage(() => Assert.Equal(0, host.Map.DbWrite("ISO2", fields, bad))));
            Assert.Equal(67750000m, host.Map.DbRead(1, false)[2, 0]);

            // Fewer rows than records: a record with no row is written empty, a row with no record left out.
            var part = new object[,] { { "US", "XX", "DE" }, { "USA", "Nowhere", "Germany" }, { 6, 7, 2 } };
            Assert.Equal(6, host.Map.DbWrite("ISO2", fields, part));
            Assert.Equal(new object[] { "", "DE", "", "", "", "US" }, (object[])host.Map.DbReadField("ISO2", 0));
        }
    }
}

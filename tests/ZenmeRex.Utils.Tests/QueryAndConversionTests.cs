/*
 * Covers text and data conversions: SQL text builders, resistance magnitude and reading state
 * mappings, enum wire names, XML serialization of plain and model objects, and small common
 * helpers. The types declared at the top are fixtures. LeakKind carries EnumMember wire names,
 * Note is a plain serializable class, and NoteModel derives from a model base so it takes the
 * model save and load path. Most assertions compare exact strings, so the spacing inside the
 * expected SQL is part of what is pinned down.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Catel.Data;
using Xunit;
using ZenmeRex.Utils;

namespace ZenmeRex.Utils.Tests
{
    /// <summary>
    /// The EnumMember values differ from the member names, so the converter has to read the
    /// attribute; Air is the zero value, which is what an unrecognised name converts to.
    /// </summary>
    public enum LeakKind
    {
        [EnumMember(Value = "air")] Air,
        [EnumMember(Value = "gas-mix")] GasMix
    }

    public class Note
    {
        public string Title { get; set; }
        public int Count { get; set; }
    }

    /// <summary>
    /// Derives from ModelBase so that SaveModel and LoadModel can be exercised; the DateTime
    /// property checks that a date survives the round trip.
    /// </summary>
    public class NoteModel : ModelBase
    {
        public string Title { get; set; }
        public DateTime Taken { get; set; }
    }

    public class QueryAndConversionTests
    {
        [Fact]
        public void Builds_parameterised_insert_select_and_delete_queries()
        {
            var values = new Dictionary<string, object> { { "Id", 1 }, { "Name", "x" } };
            Assert.Equal("INSERT INTO T(Id,Name) Values(@Id,@Name)", CommonQueries.InsertItemsTo("T", values));
            Assert.Equal("INSERT OR REPLACE INTO T(Id,Name) Values(@Id,@Name)", CommonQueries.InsertOrReplaceItems("T", values));
            // A null value becomes an Is NULL test and the NotNullCheck marker an IS NOT NULL
            // test, so only Id is bound as a parameter; the double space before where is expected
            // output.
            Assert.Equal("select * from T  where ( Id = @Id and Gone Is NULL and Seen IS NOT NULL )",
                CommonQueries.SelectTableBy("T", new Dictionary<string, object> { { "Id", 1 }, { "Gone", null }, { "Seen", CommonQueries.NotNullCheck } }));
            Assert.Equal("DELETE FROM T WHERE Id IN  (1,2,3)", CommonQueries.DeleteFrom("T", new[] { 1, 2, 3 }, "Id"));
            // An empty id list produces an empty string instead of a DELETE with an empty IN list.
            Assert.Equal("", CommonQueries.DeleteFrom("T", new int[0], "Id"));
        }

        [Fact]
        public void Literal_values_have_their_quotes_doubled()
        {
            // This overload embeds the value as a literal, doubling the single quote in O'Brien,
            // and surrounds the operator with two spaces on each side.
            Assert.Equal("Name  >  'O''Brien'", CommonQueries.PrepareWhereClause(new Dictionary<string, object> { { "Name", "O'Brien" } }, CommonQueries.GREATER_THAN));
            // A null value is written as a bare NULL, and the key value is quoted with its
            // apostrophe doubled.
            Assert.Equal("UPDATE T SET Name = 'O''Brien',Note = NULL WHERE Id = '1''2'",
                CommonQueries.UpdateItemsTo("T", new Dictionary<string, object> { { "Name", "O'Brien" }, { "Note", null } }, "Id", "1'2"));
            // The operator-keyed overload binds every value as a parameter instead.
            Assert.Equal("Age  > @Age", CommonQueries.PrepareWhereClause(new Dictionary<string, KeyValuePair<string, object>> { { CommonQueries.GREATER_THAN, new KeyValuePair<string, object>("Age", "O'Brien") } }));
        }

        [Fact]
        public void Converts_resistance_between_prefixes()
        {
            var cnx = CnxUtils.Instance;
            // Arguments are target magnitude, source magnitude, then value: 2 kilo in plain units
            // is 2 x 10^3 = 2000.
            Assert.Equal(2000, cnx.ConvertResistanceUnits(Magnitude.BLE_READING_MAGNITUDE_NONE, Magnitude.BLE_READING_MAGNITUDE_KILO, 2), 6);
            // 4700 kilo becomes 4.7 mega by dividing by 10^3.
            Assert.Equal(4.7, cnx.ConvertResistanceUnits(Magnitude.BLE_READING_MAGNITUDE_MEGA, Magnitude.BLE_READING_MAGNITUDE_KILO, 4700), 9);
            // Among the milli, kilo and micro prefixes, kilo is the largest and is picked.
            Assert.Equal(Magnitude.BLE_READING_MAGNITUDE_KILO, cnx.DecideHighestMagnitude(new List<string> { "m", "K", "µ" }));
            // An uppercase K maps to no magnitude in this conversion, although the previous call
            // treats it as kilo; M maps to the power 6.
            Assert.Equal(Magnitude.BLE_READING_MAGNITUDE_NONE, cnx.ConvertMagnitudeStringToEnum("K"));
            Assert.Equal(6, cnx.MagnitudeToPowerConverter("M"));
        }

        [Fact]
        public void Reading_states_map_both_ways_and_show_as_text()
        {
            var cnx = CnxUtils.Instance;
            // The two directions are not symmetric: LESS_THAN maps to ActualValueLessThanSupplied,
            // and that maps back to LESS_THAN_VALUE.
            Assert.Equal(EeVeeStateCode.ActualValueLessThanSupplied, cnx.ConvertFullStateCodeToEeVeeStateCode(State.BLE_READING_STATE_LESS_THAN));
            Assert.Equal(State.BLE_READING_STATE_LESS_THAN_VALUE, cnx.ConvertEeVeeStateCodeToFullStateCode(EeVeeStateCode.ActualValueLessThanSupplied));
            // Display text puts the state's symbol before the value, and an invalid state shows
            // dashes instead of the value.
            Assert.Equal("<2", cnx.StateCodeToDisplayValueConverter(2, EeVeeStateCode.ActualValueLessThanSupplied));
            Assert.Equal("----", cnx.StateCodeToDisplayValueConverter(2, EeVeeStateCode.Invalid));
            // The ohm symbol round-trips through the unit enum unchanged.
            Assert.Equal("Ω", cnx.ConvertUnitEnumToSymbol(cnx.ConvertUnitSymbolToEnum("Ω")));
        }

        [Fact]
        public void Enum_members_convert_through_their_wire_names()
        {
            Assert.Equal("gas-mix", EnumToStringConverter.ToEnumString(LeakKind.GasMix));
            // Parsing matches the EnumMember value, so gas-mix gives GasMix; an unrecognised name
            // falls back to Air without throwing.
            Assert.Equal(LeakKind.GasMix, EnumToStringConverter.ToEnum<LeakKind>("gas-mix"));
            Assert.Equal(LeakKind.Air, EnumToStringConverter.ToEnum<LeakKind>("unknown"));
        }

        [Fact]
        public void Xml_serialization_round_trips_and_fails_softly()
        {
            // The title contains a less-than sign, so the round trip also checks XML escaping.
            var xml = SerializationUtils.Serialize(new Note { Title = "a < b", Count = 3 });
            var note = SerializationUtils.Deserialize<Note>(xml);
            Assert.Equal("a < b", note.Title);
            Assert.Equal(3, note.Count);
            // Malformed input returns null instead of throwing.
            Assert.Null(SerializationUtils.Deserialize<Note>("not xml"));

            var taken = new DateTime(2020, 5, 6, 7, 8, 9);
            var model = SerializationUtils.LoadModel<NoteModel>(SerializationUtils.SaveModel(new NoteModel { Title = "t", Taken = taken }));
            Assert.Equal("t", model.Title);
            Assert.Equal(taken, model.Taken);
            // The model loader likewise returns null for broken XML.
            Assert.Null(SerializationUtils.LoadModel<NoteModel>("<broken"));
        }

        [Fact]
        public void Common_helpers_compare_strings_and_remove_matches()
        {
            // Null and empty strings count as equal, but the comparison is case-sensitive.
            Assert.True(CommonUtils.AreEqualStrings(null, ""));
            Assert.False(CommonUtils.AreEqualStrings("a", "A"));
            var items = new ObservableCollection<int> { 1, 2, 3, 4 };
            // RemoveAll on an ObservableCollection returns the number removed and keeps the
            // remaining items in order.
            Assert.Equal(2, items.RemoveAll(i => i % 2 == 0));
            Assert.Equal(new[] { 1, 3 }, items);
            Assert.Equal("\"a\",\"b\"", CommonUtils.FormatValues(new[] { "a", "b" }));
            // 1e-6 and 9e-6 count as nearly equal although one is nine times the other, so tiny
            // values fall within the tolerance.
            Assert.True(CommonUtils.NearlyEqual(1e-6, 9e-6));
        }
    }
}

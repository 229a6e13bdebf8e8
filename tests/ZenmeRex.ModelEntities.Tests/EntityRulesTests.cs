/*
 * Pins rules held by the model entities and their helpers. A saved user reads back without its
 * excluded fields, and a new measurement's status is not overwritten by a modified mark. A Cnx
 * reading is shown according to its state, and temperatures and lengths convert between units.
 */
using System;
using System.Globalization;
using System.Threading;
using Xunit;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.CnxModelEntities.Default;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.Tests
{
    public class EntityRulesTests
    {
        // MembershipService stores the signed-in user with SaveModel and reads it back with Deserialize.
        [Fact]
        public void Saved_user_reads_back_without_the_fields_excluded_from_serialization()
        {
            var user = new User { UserId = "u1", Email = "a@b.c", Token = "tok", IsEmailVerified = true, IsNew = true,
                UserType = SocialProviderOptions.GOOGLE_SIGN_IN, TokenTime = new DateTime(2024, 1, 2, 3, 4, 5, DateTimeKind.Utc) };

            var back = SerializationUtils.Deserialize<User>(SerializationUtils.SaveModel(user));

            Assert.Equal("u1", back.UserId);
            Assert.Equal("tok", back.Token);
            Assert.True(back.IsEmailVerified);
            Assert.Equal(SocialProviderOptions.GOOGLE_SIGN_IN, back.UserType);
            Assert.Equal(user.TokenTime, back.TokenTime);
            // IsNew was true when saved but comes back false, which shows it is excluded, while
            // TokenTime keeps its exact value.
            Assert.False(back.IsNew);
        }

        [Fact]
        public void A_new_measurement_marked_modified_stays_new()
        {
            var measurement = new Measurement { DataStatus = LocalDataStatus.New };
            // Marking a new record as modified leaves it New, so it still counts as new rather
            // than as an edit.
            measurement.DataStatus = LocalDataStatus.Modified;
            Assert.Equal(LocalDataStatus.New, measurement.DataStatus);

            measurement.DataStatus = LocalDataStatus.Clean;
            // From Clean, the Modified mark is taken as given.
            measurement.DataStatus = LocalDataStatus.Modified;
            Assert.Equal(LocalDataStatus.Modified, measurement.DataStatus);
        }

        [Theory]
        [InlineData(EeVeeStateCode.Valid, "1.23")]
        [InlineData(EeVeeStateCode.ActualValueLessThanSupplied, "<1.23")]
        [InlineData(EeVeeStateCode.ActualValueGreaterThanSupplied, ">1.23")]
        [InlineData(EeVeeStateCode.Invalid, "----")]
        [InlineData(EeVeeStateCode.NotAssigned, "")]
        public void Cnx_reading_is_displayed_by_its_state(EeVeeStateCode state, string expected)
        {
            // The invariant culture fixes the decimal separator to a dot for the expected text.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // The value 1.2345 is shown with two decimals as 1.23. The state adds a < or > prefix,
            // gives "----" when invalid, and gives an empty string when not assigned.
            Assert.Equal(expected, new CnxComplexData(state, "k", "Ohm", 1.2345).DisplayValue);
        }

        [Theory]
        [InlineData(TemparatureUnit.FAHRENHEIT, TemparatureUnit.CELSIUS, 100, 212)]
        [InlineData(TemparatureUnit.KELVIN, TemparatureUnit.FAHRENHEIT, 32, 273.15)]
        [InlineData(TemparatureUnit.CELSIUS, TemparatureUnit.KELVIN, 300, 26.85)]
        [InlineData(TemparatureUnit.CELSIUS, TemparatureUnit.CELSIUS, 42, 42)]
        public void Temperatures_convert_between_units(TemparatureUnit to, TemparatureUnit from, double value, double expected)
        {
            // The arguments are (to, from, value). For example, 100 °C becomes 212 °F, 32 °F
            // becomes 273.15 K, 300 K becomes 26.85 °C, and converting to the same unit returns
            // the value unchanged.
            Assert.Equal(expected, new TemperatureConverter().ConvertTemperatureUnits(to, from, value), 6);
        }

        [Fact]
        public void Lengths_convert_only_when_the_unit_differs()
        {
            var converter = new LengthConverter();
            string unit = "FEET";
            double value = 10;
            // Unit and value are passed by ref and both are rewritten: 10 FEET becomes 3.048
            // METER.
            converter.ConvertLength(LengthUnit.Metric, ref unit, ref value);
            Assert.Equal("METER", unit);
            Assert.Equal(3.048, value, 6);

            // Converting back gives FEET and 10 again, within three decimals.
            converter.ConvertLength(LengthUnit.Imperial, ref unit, ref value);
            Assert.Equal("FEET", unit);
            Assert.Equal(10.0, value, 3);

            // The unit is already imperial, so the value is left as it is.
            converter.ConvertLength(LengthUnit.Imperial, ref unit, ref value);
            Assert.Equal(10.0, value, 3);
        }
    }
}

/*
 * Checks that PropertySupport.ExtractPropertyName returns the name of an instance property read
 * inside a lambda, and throws ArgumentException when the lambda reads a field or a static
 * property, or calls a method.
 */
using System;
using Xunit;

namespace ValvoLio.Tests
{
    public class PropertySupportTests
    {
        /// <summary>
        /// The field and GetValue give the refused cases a field read and a method call to pass in.
        /// </summary>
        private int _field = 1;

        public int Value { get; set; }

        public static int StaticValue { get; set; }

        private int GetValue()
        {
            return _field;
        }

        [Fact]
        public void NamesAnInstancePropertyAndRefusesFieldsStaticPropertiesAndCalls()
        {
            Assert.Equal("Value", PropertySupport.ExtractPropertyName(() => Value));

            Assert.Throws<ArgumentException>(() => PropertySupport.ExtractPropertyName(() => _field));
            Assert.Throws<ArgumentException>(() => PropertySupport.ExtractPropertyName(() => StaticValue));
            Assert.Throws<ArgumentException>(() => PropertySupport.ExtractPropertyName(() => GetValue()));
        }
    }
}

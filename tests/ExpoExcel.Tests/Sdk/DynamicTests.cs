/*
 * Tests properties defined at run time. A bridge exposes chosen members of a wrapped object under
 * new names through component-model descriptors, and a descriptor stores values on a dynamic
 * entity. A translator's fallback from a culture code to a language dictionary is also checked.
 * The descriptors are read through TypeDescriptor, so the names, types and read-only flags are the
 * ones a bound grid would get.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Braranex.SDK.Dynamic.Model;
using Braranex.SDK.Localization;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class DynamicTests
    {
        public class Customer { public string Name { get; set; } public int Age { get; set; } public string Code { get { return "C1"; } } }

        [Fact]
        public void EntityBridgeReadsAndWritesTheWrappedObjectsThroughItsDescriptors()
        {
            var customer = new Customer { Name = "Anna", Age = 30 };
            var bridge = new EntityBridge();
            // Each key becomes a property name, and the invoker reads and writes the named member
            // of the wrapped object.
            bridge["Nome"] = new GetSetInvoker(customer, "Name");
            bridge["Eta"] = new GetSetInvoker(customer, "Age");

            var props = TypeDescriptor.GetProperties(bridge);
            // The properties come back in the order the keys were added.
            Assert.Equal(new[] { "Nome", "Eta" }, props.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray());
            Assert.Equal("Anna", props["Nome"].GetValue(bridge));
            props["Eta"].SetValue(bridge, 31);
            Assert.Equal(31, customer.Age);

            // The descriptors tell the real type and a missing setter
            bridge["Codice"] = new GetSetInvoker(customer, "Code");
            // The descriptors are fetched again because the earlier collection was taken before
            // "Codice" was added.
            props = TypeDescriptor.GetProperties(bridge);
            Assert.Equal(typeof(int), props["Eta"].PropertyType);
            Assert.True(props["Codice"].IsReadOnly);

            // A missing key reads as null, while storing null or naming a member that does not
            // exist throws ArgumentNullException.
            Assert.Null(bridge["missing"]);
            Assert.Throws<ArgumentNullException>(() => bridge["x"] = null);
            Assert.Throws<ArgumentNullException>(() => new GetSetInvoker(customer, "NoSuchProperty"));
            // Disposing the bridge leaves the wrapped object's values as they were.
            bridge.Dispose();
            Assert.Equal(31, customer.Age);
        }

        [Fact]
        public void DynamicEntityDescriptorStoresTextUnlessTyped()
        {
            var entity = new DynamicEntity();
            var untyped = new DynamicEntityPropertyDescriptor("Code");
            var typed = new DynamicEntityPropertyDescriptor("Qty", typeof(int));

            // The untyped descriptor stores 5 as the text "5", and the typed one keeps the int.
            // Setting a value on an object that is not a DynamicEntity raises no exception.
            untyped.SetValue(entity, 5);
            typed.SetValue(entity, 5);
            untyped.SetValue(new object(), 7);

            Assert.Equal("5", untyped.GetValue(entity));
            Assert.Equal(5, typed.GetValue(entity));
        }

        sealed class Translator : BaseTranslator
        {
            /// <summary>
            /// Load ignores the languages asked for and fills only the "fi" dictionary.
            /// </summary>
            public override void Load(params string[] languages) { _data["fi"] = new Dictionary<string, string> { { "hello", "hei {0}" } }; }
        }

        [Fact]
        public void TranslatorFallsBackOnlyToTheCodesOwnLanguage()
        {
            var translator = new Translator();
            translator.Load();
            // "fi-FI" falls back to "fi" and formats the argument into the text. "fil-PH" begins
            // with the same letters but names another language, and "f" matches no dictionary, so
            // both return #NotFound#.
            Assert.Equal("hei Anna", translator.Translate("hello", "fi-FI", "Anna"));
            Assert.Equal("#NotFound#", translator.Translate("hello", "fil-PH", "Anna"));
            Assert.Equal("#NotFound#", translator.Translate("hello", "f"));
        }
    }
}

using System;
using System.ComponentModel;
using System.Linq;
using Braranex.SDK.Dynamic.Model;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class DynamicTests
    {
        public class Customer { public string Name { get; set; } public int Age { get; set; } }

        [Fact]
        public void EntityBridgeReadsAndWritesTheWrappedObjectsThroughItsDescriptors()
        {
            var customer = new Customer { Name = "Anna", Age = 30 };
            var bridge = new EntityBridge();
            bridge["Nome"] = new GetSetInvoker(customer, "Name");
            bridge["Eta"] = new GetSetInvoker(customer, "Age");

            var props = TypeDescriptor.GetProperties(bridge);
            Assert.Equal(new[] { "Nome", "Eta" }, props.Cast<PropertyDescriptor>().Select(p => p.Name).ToArray());
            Assert.Equal("Anna", props["Nome"].GetValue(bridge));
            props["Eta"].SetValue(bridge, 31);
            Assert.Equal(31, customer.Age);

            Assert.Null(bridge["missing"]);
            Assert.Throws<ArgumentNullException>(() => bridge["x"] = null);
            Assert.Throws<ArgumentNullException>(() => new GetSetInvoker(customer, "NoSuchProperty"));
            bridge.Dispose();
            Assert.Equal(31, customer.Age);
        }

        [Fact]
        public void DynamicEntityDescriptorStoresTextUnlessTyped()
        {
            var entity = new DynamicEntity();
            var untyped = new DynamicEntityPropertyDescriptor("Code");
            var typed = new DynamicEntityPropertyDescriptor("Qty", typeof(int));

            untyped.SetValue(entity, 5);
            typed.SetValue(entity, 5);
            untyped.SetValue(new object(), 7);

            Assert.Equal("5", untyped.GetValue(entity));
            Assert.Equal(5, typed.GetValue(entity));
        }
    }
}

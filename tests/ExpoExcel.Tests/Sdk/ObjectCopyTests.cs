/*
 * Exercises the object copy helpers. Three deep copiers are checked on one graph holding a shared
 * node, a cycle, a list, an array with a null and an event subscriber. Member copies into an
 * existing object are tried with settings for nulls and nested objects, and a copy between two
 * types matches members by name and type. XML conversion in a chosen code page is checked last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Braranex.SDK;
using Braranex.SDK.CommonsUtils;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class ObjectCopyTests
    {
        /// <summary>
        /// Serializable lets the serialization copier take the type, and NonSerialized on the
        /// event's field keeps the handler out of that copy.
        /// </summary>
        [Serializable]
        public class Node
        {
            public string Name { get; set; }
            public int Size { get; set; }
            public Node Child { get; set; }
            public Node Shared;
            public List<string> Tags = new List<string>();
            public Node[] Links;
            public int[] Sizes { get; set; }
            [field: NonSerialized] public event EventHandler Changed;
            /// <summary>
            /// Changed is null with no subscriber, so this shows whether a copy carried the handler
            /// over.
            /// </summary>
            public bool HasSubscribers => Changed != null;
        }

        /// <summary>
        /// Both root and its child point at shared, shared points back at root, and Links holds
        /// shared and a null.
        /// </summary>
        static Node Graph()
        {
            var shared = new Node { Name = "shared" };
            var root = new Node { Name = "root", Size = 3, Child = new Node { Name = "child" }, Shared = shared, Links = new[] { shared, null } };
            root.Child.Shared = shared;
            root.Shared.Child = root; // a cycle
            root.Tags.Add("a");
            root.Changed += delegate { };
            return root;
        }

        [Fact]
        public void EveryDeepCopyCopiesTheGraphOnceKeepingSharedReferencesAndCycles()
        {
            // Each copier runs in turn on a fresh graph, so one copy cannot affect the next.
            var copiers = new Func<Node, Node>[] { ObjectsUtils.CloneObject, n => n.CopyByExpressionTree(), n => n.CopyBySerialization() };
            foreach (var copy in copiers)
            {
                var original = Graph();
                var clone = copy(original);

                Assert.NotSame(original, clone);
                Assert.NotSame(original.Child, clone.Child);
                Assert.NotSame(original.Tags, clone.Tags);
                Assert.Equal(new[] { "root", "child", "shared", "a" }, new[] { clone.Name, clone.Child.Name, clone.Shared.Name, clone.Tags[0] });
                Assert.Equal(3, clone.Size);
                // Shared references stay shared in the clone, and the cycle leads back to the
                // clone itself, so each node is copied once.
                Assert.Same(clone.Shared, clone.Child.Shared);
                Assert.Same(clone.Shared, clone.Links[0]);
                Assert.Same(clone, clone.Shared.Child);
                // None of the copiers carries the event subscriber over.
                Assert.False(clone.HasSubscribers);
            }
        }

        [Fact]
        public void CopyMembersOfSameTypeCopiesValuesIntoTheExistingChildAndCanKeepWhatTheSourceLacks()
        {
            var source = new Node { Name = null, Size = 5, Child = new Node { Name = "new child", Size = 1 } };
            var target = new Node { Name = "kept", Child = new Node { Name = "old child" } };
            var targetChild = target.Child;

            // With these settings a null source Name leaves the target's "kept". The source
            // child's values go into the target's existing child instead of replacing that
            // reference.
            source.CopyMembersOfSameTypeTo(target, new CopyMembersSettingsInfo(-1, true, false, true, false));

            Assert.Equal("kept", target.Name);
            Assert.Equal(5, target.Size);
            Assert.Same(targetChild, target.Child);
            Assert.Equal("new child", target.Child.Name);
            // The target must share the source's type, so a string target throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => source.CopyMembersOfSameTypeTo("a string", true, false));

            // With the default settings a null source member, complex or cloneable, empties the destination one
            target = new Node { Child = new Node(), Sizes = new[] { 1 } };
            // A new Node has a null Child and null Sizes, so both are cleared on the target.
            new Node().CopyMembersOfSameTypeTo(target, true, false);
            Assert.Null(target.Child);
            Assert.Null(target.Sizes);
        }

        public class Other { public string Name { get; set; } public long Size { get; set; } public List<string> Tags; }

        [Fact]
        public void CopyMembersToMatchesMembersByNameAndType()
        {
            var source = new Node { Name = "n", Size = 5 };
            var target = new Other { Size = 9 };

            // Name matches by name and type, Size does not because int differs from long, and Tags
            // gets the same list reference rather than a copy.
            source.CopyMembersTo(target, true, true);

            Assert.Equal("n", target.Name);
            Assert.Equal(9, target.Size); // int and long do not match
            Assert.Same(source.Tags, target.Tags);
        }

        [Fact]
        public void ConvertToXmlReadsTheTextBackInItsEncoding()
        {
            // The XML is produced in code page 1252 and comes back as text that still holds the
            // accented letter inside the Name element.
            Assert.Contains("<Name>città</Name>", ObjectsUtils.ConvertToXML(new Other { Name = "città" }, false, Encoding.GetEncoding(1252)));
        }
    }
}

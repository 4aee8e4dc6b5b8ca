using System;
using System.Linq;
using System.Xml.Linq;

namespace Braranex.SDK
{
    /// <summary>
    /// Extensions methods for Xml objects
    /// <para>targeted .NET4.0 or major</para>
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Get The XPath for current  node
        /// </summary>
        /// <param name="xElement">source node</param>
        /// <returns></returns>
        /// <remarks>includes all anchestors up to the root</remarks>
        public static string GetXPath(this XElement xElement)
        {
            string path = "";
            path = "/" + xElement.Name.ToString();
            // Prepends each parent name until the current element is the root. For
            // <a><b><c/></b></a>, c gives /a/b/c. No sibling positions are added, so same-named
            // siblings share one path.
            while (xElement.Ancestors().Count() != 0) //for root
            {
                //for parrent
                path = "/" + xElement.Parent.Name.ToString() + path;
                //for the next step
                xElement = xElement.Parent;
            }
            return path;
        }
        /// <summary>
        /// Get the Xpath of the current attribute
        /// </summary>
        /// <param name="xAttribute">source attribute</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string GetXPath(this XAttribute xAttribute)
        {
            // An attribute with no parent element throws NullReferenceException below. The [@name]
            // step is a predicate: id on c gives /a/b/c[@id], which selects the element.
            string path = "";
            //for self
            path = "/" + xAttribute.Parent.Name.ToString() + "[@" + xAttribute.Name.ToString() + "]";
            XElement xe = xAttribute.Parent;
            while (xe.Ancestors().Count() != 0) //for root
            {
                //for parrent
                path = "/" + xe.Parent.Name.ToString() + path;
                //for the next step
                xe = xe.Parent;
            }
            return path;
        }





    }
}

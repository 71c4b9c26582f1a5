/*
 * Declares two HTML DOM COM interfaces as type-equivalent embedded interop types, with only the
 * members used here: an element's inner HTML and text, and a collection's length and enumeration.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
namespace mshtml
{
    [ComImport, TypeIdentifier, Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement
    {
        [DispId(-2147417086)]
        string innerHTML { [DispId(-2147417086)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417086)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        [DispId(-2147417085)]
        string innerText { [DispId(-2147417085)] [return: MarshalAs(UnmanagedType.BStr)] get; [DispId(-2147417085)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
    [ComImport, Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B"), TypeIdentifier, DefaultMember("item")]
    public interface IHTMLElementCollection : IEnumerable
    {
        [DispId(1500)]
        int length { [DispId(1500)] get; [DispId(1500)] [param: In] set; }

        /// <summary>
        /// DispId -4 is the standard new-enum member; the custom marshaler turns the returned
        /// IEnumVARIANT into an IEnumerator, so the collection works with foreach.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}

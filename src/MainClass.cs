/*
 * Declares an empty internal class MainClass in the TorteMex namespace.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

namespace TorteMex
{
    class MainClass
    {
    }
}

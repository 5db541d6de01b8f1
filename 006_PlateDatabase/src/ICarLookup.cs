/*
 * Extends the framework car query base with finding one module from two strings and listing all
 * modules.
 */
using System.Collections.Generic;

namespace PlateDatabase
{
    internal interface ICarLookup : Framework.ICarQueryBase
    {
        PlateRecognitionModule FindCar(string first, string second);
        IEnumerable<PlateRecognitionModule> GetAllCars();
    }
}

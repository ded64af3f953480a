/*
 * Lazily creates and caches one database accessor and one fuel calibration object, picking the
 * multi-user or single-user implementation from the settings flag at first access.
 */
using drarorio;

namespace PELMENIA
{
	class Db
	{
		static IUr03DataBase _ur03DataBase;
        static IFuelCalibration _fuelCalibration;
        public static IUr03DataBase Ur03DataBase {
			get {
				if (_ur03DataBase == null)
				{
                    // The mode is read only on first access, so a later change to the setting does
                    // not replace the cached instance.
                    if (OptForm.Settings.IsUr03MultiUserMode)
                        _ur03DataBase = new Ur03DataBase2();
                    else
                        _ur03DataBase = new Ur03DataBase();
				}
				
				return _ur03DataBase;
			}
		}

        public static IFuelCalibration FuelCalibration {
			get {
                if (_fuelCalibration == null) {		   
                    if (OptForm.Settings.IsUr03MultiUserMode)
                        _fuelCalibration = new FuelCalibrationMultiUser (20, 0.3f);
                    else
                        _fuelCalibration = new FuelCalibrationSingleUser (20, 0.3f);
                }
			
                return _fuelCalibration;
			}
		}
	}
}

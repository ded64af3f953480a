/*
 * Lazily creates one shared data-access object and one fuel calibration object, choosing the
 * multi-user or single-user variant from OptForm.Settings.IsUr03MultiUserMode at first access.
 */
namespace PELMENIA
{
    class Db
    {
        static IUr03DataBase _ur03DataBase;
        static IFuelCalibration _fuelCalibration;

        public static IUr03DataBase Ur03DataBase
        {
            get
            {
                // The setting is read only once per property, so changing it later does not swap
                // an instance already created.
                if (_ur03DataBase == null)
                {
                    if (OptForm.Settings.IsUr03MultiUserMode)
                        _ur03DataBase = new Ur03DataBase2();
                    else
                        _ur03DataBase = new Ur03DataBase();
                }

                return _ur03DataBase;
            }
        }

        public static IFuelCalibration FuelCalibration
        {
            get
            {
                if (_fuelCalibration == null)
                {
                    if (OptForm.Settings.IsUr03MultiUserMode)
                        _fuelCalibration = new FuelCalibrationMultiUser(20, 0.3f);
                    else
                        _fuelCalibration = new FuelCalibrationSingleUser(20, 0.3f);
                }

                return _fuelCalibration;
            }
        }
    }
}

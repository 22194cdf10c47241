/*
 * Extends the base App type with public description, web and parameter-file location fields.
 */
using PRIDALIN.App;

namespace PRIDALIN.GEN.Library
{
    public class GEN_App : PRIDALIN.App.App
    {
        public string Description;
		public string www;
		public string ParameterFileName;
		public string ParameterFileDirectory;
    }
}

/*
 * Adds a parameterless constructor, with an empty body, to this partial Generator subclass.
 */
using jalriNor.Datas.Sqlites.Orm;

using jalriNor.Excel;


namespace jalriNor.Excel
{
    public partial class ArcheryKillerGenerator : Generator
    {
        public ArcheryKillerGenerator()
        {
        }

    }
}

/*
 * Two status pick lists over Program.Stamm.Statusse, both limited to active entries sorted by
 * Bezeichnung. One offers only statuses with Leistungszeit set; the other offers those with
 * NichtLeistungszeit set and adds null as an entry. Conversion itself is inherited.
 */
using System.ComponentModel;
using System.Linq;

namespace Personaleinsatzplaner
{
    public class EinteilungStatusLeistungszeitOnlyConverter : DatenbankKlassenConverter<BOEinteilungStatus>
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var list = Program.Stamm.Statusse.Values.Where(x => x.Aktiv).Where(x => x.Leistungszeit).OrderBy(x => x.Bezeichnung).ToList();
            return new StandardValuesCollection(list);
        }
    }

    public class EinteilungStatusNichtLeistungszeitOnlyConverter : DatenbankKlassenConverterNullable<BOEinteilungStatus>
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var list = Program.Stamm.Statusse.Values.Where(x => x.Aktiv).Where(x => x.NichtLeistungszeit).OrderBy(x => x.Bezeichnung).ToList();
            // Null is added after sorting, so it always ends the list.
            list.Add (null);
            return new StandardValuesCollection (list);
        }
    }


}

/*
 * Offers the same choices as DatenbankKlassenConverter plus an empty one. The list is built from
 * GetStandardWerte with default(T), which is null for this reference type, appended last; the base
 * call's result is discarded.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using Personaleinsatzplaner.Interface;

namespace Personaleinsatzplaner {
  /// <summary>
  /// Wie DatenbankKlassenConverter, bietet zusätzlich einen leeren Wert an.
  /// </summary>
  public class DatenbankKlassenConverterNullable<T> : DatenbankKlassenConverter<T> where T : datenbankKlasse, new() {

    public override StandardValuesCollection GetStandardValues (ITypeDescriptorContext context) {
      base.GetStandardValues(context);
      List<T> tolist = GetStandardWerte().ToList();
      tolist.Add(default(T));
      return new StandardValuesCollection(tolist);
    }
  }

}

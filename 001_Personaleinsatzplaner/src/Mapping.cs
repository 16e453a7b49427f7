/*
 * Moves values between data rows, business objects and SQL text. setBusinessObjectValues copies
 * every column of a DataRow into the object's property of the same name and reports whether any
 * copy signalled a change. UpdateSqlCommand scans a command for @name placeholders and replaces
 * each with a literal built from the same-named property of the object. Both set the object's
 * DatenbankStatus to deleted while they work and afterwards set it to notSaved or back to its
 * earlier value; if an exception is thrown in between, the status stays at deleted.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using static Tools.Database.BOStatus;

namespace Personaleinsatzplaner
{
    public class Mapping
    {

        /// <summary>
        /// Übernimmt alle Werte aus der pRowWithValues in das mitgegebene Businessobject
        /// welches jedoch bereits einen DatenbankStatus haben muss! Ein leeres Businessobject mit DatenbankBOStatus=Neuanlage
        /// reicht daher nicht aus. Das Objekt bleibt in seinem aktuellen DatenbankStatus.
        /// </summary>
        /// <param name="pObject"></param>
        /// <param name="pRowWithValues"></param>
        /// <returns>Gibt zurück, ob eine Änderung des Datensatzes vorliegt</returns>
        public static bool setBusinessObjectValues(datenbankKlasse pObject, DataRow pRowWithValues, DbContext dbContext)
        {
            bool aenderung = false;
            // The status ends as notSaved whatever it was on entry, even when no property changed.
            pObject.DatenbankStatus = deleted;

            for (int i = 0; i < pRowWithValues.Table.Columns.Count; i++)
            {
                // Each column sets the property of the same name through SetProperty with the cell
                // value; aenderung becomes true as soon as any call returns true and stays so.
                if (Tools.Reflections.ModifyPropperties.SetProperty(pObject, pRowWithValues.Table.Columns[i].ColumnName, pRowWithValues[i], dbContext))
                {
                    aenderung = true;
                }
            }

            pObject.DatenbankStatus = notSaved;
            return aenderung;
        }


        /// <summary>
        /// Diese Funktion ersetzt die @xyz Aliase mit den Werten die in den entsprechenden Klassen stehen.
        /// </summary>
        /// <param name="_command"></param>
        /// <param name="_sender">Die Klasse die gespeichert werden soll.</param>
        /// <returns>FinalerString für Datenbankbefehl.</returns>
        public static string UpdateSqlCommand(string _command, datenbankKlasse _sender)
        {
            // Saved so the status can be set back once all placeholders are substituted.
            var musterDatenbankStatus = _sender.DatenbankStatus;
            _sender.DatenbankStatus = deleted; // damit bei OverrideOperatorUnterstützung auf keinen Fall leere Objekte referenziert werden.

            Type type = _sender.GetType();

            //Parameter finden:
            System.Collections.Generic.List<string> foundVariables = new System.Collections.Generic.List<string>();

            string tempStringParameter = string.Empty;
            bool hasBeenAt = false;

            // A single pass collects placeholder names: a name starts after @ and ends at the next
            // comma, closing parenthesis or space, so 'VALUES (@ID, @Name)' yields ID and Name. A
            // name at the very end of the text, with no terminator after it, is not collected. A
            // repeated name is collected again, but its first replacement has already substituted
            // every occurrence.
            for (int i = 0; i < _command.Length; i++)
            {
                string st = _command[i].ToString();
                if (hasBeenAt)
                {
                    // The terminator check runs before the @ check, so the terminating character
                    // is skipped and never appended to the name.
                    if (_command[i] == Convert.ToChar(",") || _command[i] == Convert.ToChar(")") || _command[i] == Convert.ToChar(" "))
                    {
                        foundVariables.Add(tempStringParameter);
                        tempStringParameter = string.Empty;
                        hasBeenAt = false;
                        continue;
                    }
                }
                if (_command[i] == Convert.ToChar("@"))
                {
                    hasBeenAt = true;
                    continue;
                }
                else if (hasBeenAt)
                {
                    tempStringParameter += _command[i].ToString();
                }
            }


            foreach (string s in foundVariables)
            {
                string FieldName = s;

                // A placeholder starting with IsNull_ uses the property with the full name if one
                // exists, otherwise the property named without the prefix. It is replaced by 1
                // when the value is null and 0 otherwise, so @IsNull_X becomes 0 when X holds a
                // value.
                bool writeIsNull = s.StartsWith("IsNull_");
                PropertyInfo property = type.GetProperty(FieldName);
                if (property == null && writeIsNull)
                {
                    property = type.GetProperty(FieldName.Replace("IsNull_", ""));
                }

                // Before throwing, every property name of the type is written to the console.
                if (property == null)
                {
                    foreach (PropertyInfo s5 in type.GetProperties())
                    {
                        Console.WriteLine(s5.Name);
                    }


                    throw new InvalidDataException("Es gibt keine Eigenschaft, die exakt gleicht lautet wie das Datenbankfeld: " + s);
                }

                object dynVal = property.GetValue(_sender, null);
                // Null strings become empty text, so they are written as '' and an IsNull_
                // placeholder on a string property always yields 0.
                if (property.PropertyType == typeof(string) && dynVal == null) { dynVal = string.Empty; }

                //treat parameter
                if (writeIsNull)
                {
                    // Each placeholder is replaced only where it is followed by space, comma or
                    // parenthesis, the same terminators the scanner uses, so @Name does not match
                    // inside @NameLong.
                    _command = _command.Replace("@" + FieldName + " ", (dynVal == null ? "1" : "0") + " ");
                    _command = _command.Replace("@" + FieldName + ",", (dynVal == null ? "1" : "0") + ",");
                    _command = _command.Replace("@" + FieldName + ")", (dynVal == null ? "1" : "0") + ")");
                    continue;
                }

                // && binds tighter than ||: a plain DateTime always enters this branch, while a
                // DateTime? enters only when it is not null. A null DateTime? falls through to the
                // NULL branch further down.
                if (property.PropertyType == typeof(DateTime) || property.PropertyType == typeof(DateTime?) && dynVal != null)
                {
                    // Values at exact midnight are written as the date alone in yyyyMMdd form; all
                    // other values get the time down to milliseconds.
                    if (((DateTime)dynVal).TimeOfDay.Ticks == 0)
                    {
                        string dbVal = ((DateTime)dynVal).ToString("yyyyMMdd");
                        _command = _command.Replace("@" + FieldName + " ", "'" + dbVal + "' ");
                        _command = _command.Replace("@" + FieldName + ",", "'" + dbVal + "',");
                        _command = _command.Replace("@" + FieldName + ")", "'" + dbVal + "')");
                    }
                    else
                    {
                        string dbVal = ((DateTime)dynVal).ToString("yyyyMMdd HH:mm:ss.fff");
                        _command = _command.Replace("@" + FieldName + " ", "'" + dbVal + "' ");
                        _command = _command.Replace("@" + FieldName + ",", "'" + dbVal + "',");
                        _command = _command.Replace("@" + FieldName + ")", "'" + dbVal + "')");
                    }
                }
                else if (property.PropertyType == typeof(bool) || property.PropertyType == typeof(bool?) && dynVal != null)
                {
                    _command = _command.Replace("@" + FieldName + " ", ((bool)dynVal ? "1" : "0") + " ");
                    _command = _command.Replace("@" + FieldName + ",", ((bool)dynVal ? "1" : "0") + ",");
                    _command = _command.Replace("@" + FieldName + ")", ((bool)dynVal ? "1" : "0") + ")");
                }
                else if (property.PropertyType == typeof(decimal) || property.PropertyType == typeof(decimal?) && dynVal != null)
                {
                    // Commas are turned into dots, so a culture with a decimal comma still yields
                    // 12.5 rather than 12,5 inside the quotes.
                    _command = _command.Replace("@" + FieldName + " ", "'" + dynVal.ToString().Replace(",", ".") + "' ");
                    _command = _command.Replace("@" + FieldName + ",", "'" + dynVal.ToString().Replace(",", ".") + "',");
                    _command = _command.Replace("@" + FieldName + ")", "'" + dynVal.ToString().Replace(",", ".") + "')");
                }
                else if (dynVal is datenbankKlasse)
                {
                    // Referenced business objects are stored by their ID.
                    _command = _command.Replace("@" + FieldName + " ", "'" + ((datenbankKlasse)dynVal).ID + "' ");
                    _command = _command.Replace("@" + FieldName + ",", "'" + ((datenbankKlasse)dynVal).ID + "',");
                    _command = _command.Replace("@" + FieldName + ")", "'" + ((datenbankKlasse)dynVal).ID + "')");
                }
                else if (dynVal is Personaleinsatzplaner.Enumeration.Praeferenz ||
                    dynVal is RolleInnerhalbAbteilung)
                {
                    // Enum values are written as their integer value in quotes.
                    _command = _command.Replace("@" + FieldName + " ", "'" + ((int)dynVal) + "' ");
                    _command = _command.Replace("@" + FieldName + ",", "'" + ((int)dynVal) + "',");
                    _command = _command.Replace("@" + FieldName + ")", "'" + ((int)dynVal) + "')");
                }
                else if (dynVal is Personaleinsatzplaner.Enumeration.AbrechnungsModus)
                {
                    _command = _command.Replace("@" + FieldName + " ", "'" + ((int)dynVal) + "' ");
                    _command = _command.Replace("@" + FieldName + ",", "'" + ((int)dynVal) + "',");
                    _command = _command.Replace("@" + FieldName + ")", "'" + ((int)dynVal) + "')");
                }
                else if (dynVal is WoBerechtigung)
                {
                    _command = _command.Replace("@" + FieldName + " ", $"'{((int)dynVal)}' ");
                    _command = _command.Replace("@" + FieldName + ",", $"'{((int)dynVal)}',");
                    _command = _command.Replace("@" + FieldName + ")", $"'{((int)dynVal)}')");
                }
                else if (dynVal is Color)
                {
                    // Colors are stored by Color.Name.
                    _command = _command.Replace("@" + FieldName + " ", "'" + ((Color)dynVal).Name + "' ");
                    _command = _command.Replace("@" + FieldName + ",", "'" + ((Color)dynVal).Name + "',");
                    _command = _command.Replace("@" + FieldName + ")", "'" + ((Color)dynVal).Name + "')");
                }
                else if (dynVal is Image)
                {
                    // Images are encoded as PNG and inserted unquoted as a 0x hex literal, e.g.
                    // bytes 0A 1B become 0x0A1B.
                    MemoryStream ms = new MemoryStream();
                    ((Image)dynVal).Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    string varBlob = "0x" + BitConverter.ToString(ms.ToArray()).Replace("-", string.Empty);
                    _command = _command.Replace("@" + FieldName + " ", varBlob + " ");
                    _command = _command.Replace("@" + FieldName + ",", varBlob + ",");
                    _command = _command.Replace("@" + FieldName + ")", varBlob + ")");
                }
                else if (dynVal == null || (dynVal is int && (int)dynVal == int.MinValue)) // <- rückführung von definitionsbereichslücken von int? (entit parsing)
                {
                    // int.MinValue is written as NULL, the same as an actual null value.
                    _command = _command.Replace("@" + FieldName + " ", "NULL ");
                    _command = _command.Replace("@" + FieldName + ",", "NULL,");
                    _command = _command.Replace("@" + FieldName + ")", "NULL)");
                }
                else
                {
                    // All remaining types use ToString inside single quotes; a value containing an
                    // apostrophe raises InvalidOperationException instead of being written.
                    string dbVal = dynVal.ToString();
                    if (dbVal.Contains("'"))
                    {
                        throw new InvalidOperationException(String.Format("Der Wert \"{0}\" kann nicht gespeichert werden, da das Zeichen ' nicht verwendet werden darf", dbVal));
                    }
                    _command = _command.Replace("@" + FieldName + " ", "'" + dbVal + "' ");
                    _command = _command.Replace("@" + FieldName + ",", "'" + dbVal + "',");
                    _command = _command.Replace("@" + FieldName + ")", "'" + dbVal + "')");
                }
            }

            // This line is reached only when no exception was thrown above.
            _sender.DatenbankStatus = musterDatenbankStatus;

            return _command;
        }
    }
}

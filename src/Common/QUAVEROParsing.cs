/*
 * Splits one line of a lockbox file into a record type and an array of field strings according to
 * a schema, and converts single fields to numbers or dates. A caller first supplies the schema and
 * its record type, field and action lists through a constructor or init, then calls a parse
 * overload. parse reads RecType first, and from then on the SchemaField, SchemaRecord and
 * SchemaAction properties return only the entries for that record type. Positional lines are cut
 * by each field's start and length, while delimited lines go through a regex that honours double
 * quotes. Errors are thrown as plain exceptions carrying a ParserErr text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PX.Common;

namespace Alvinix.LB.Common
{
    internal class QUAVEROParsing
    {

        /// <summary>
        /// These are the messages of the plain Exception objects thrown by parse, Split,
        /// GetNumberValue and GetDateValue.
        /// </summary>
        public static class ParserErr
        {
            public const String RecType = "Parser: RecType not found";
            public const String FieldParse = "Parser: Error Parsing Field";
            public const String NumConvert = "Parser: Error Converting Number";
            public const String DateConvert = "Parser: Error Converting Date";
        }

        /// <summary>
        /// Each match captures one field in group 1, either a quoted value without its quotes or an
        /// unquoted run up to the next delimiter. The delimiter is pasted in escaped, so a delimiter
        /// with regex meaning, such as a pipe, is read as itself.
        /// </summary>
        private const String regExExpression = "(?:\"(?<1>.*?)\"(?:<delimiter>|$))|(?:(?<1>[^<delimiter>\"][^<delimiter>]*)(?:<delimiter>|$))";

        //Output
        public String Line { get; set; }

        //Output
        public String RecType { get; set; }
        //Output
        public String[] Fields { get; set; }

        /// <summary>
        /// Each read returns a new list holding only the enabled fields of the current RecType; a
        /// field whose Enabled is null is left out. Changing RecType changes what this property
        /// returns.
        /// </summary>
        public List<QUAVEROSchemaField> SchemaField
        {
            get
            {
                return _schemaField.Where(x => x.Enabled == true && x.RecType == RecType).ToList();
            }
            private set
            {
                _schemaField = value;
            }
        }

        /// <summary>
        /// Unlike SchemaField and SchemaAction, this filter ignores any Enabled flag and matches on
        /// RecType alone.
        /// </summary>
        public List<QUAVEROSchemaRecType> SchemaRecord
        {
            get
            {
                return _schemaRecord.Where(x => x.RecType == RecType).ToList();
            }
            private set
            {
                _schemaRecord = value;
            }
        }

        public List<QUAVEROSchemaAction> SchemaAction
        {
            get
            {
                return _schemaAction.Where(x => x.Enabled == true && x.RecType == RecType).ToList();
            }
            private set
            {
                _schemaAction = value;
            }
        }

        /// <summary>
        /// Set only by init. parse reads StartPos, Length, LayoutType and Delimiter from it, so a
        /// parse before init fails.
        /// </summary>
        private QUAVEROSchema Schema;
        private List<QUAVEROSchemaField> _schemaField;
        private List<QUAVEROSchemaRecType> _schemaRecord;
        private List<QUAVEROSchemaAction> _schemaAction;

        //Instantiate
        public QUAVEROParsing()
        {
        }

        //Instantiate
        public QUAVEROParsing(
            QUAVEROSchema schema,
            List<QUAVEROSchemaRecType> schemaRecord,
            List<QUAVEROSchemaField> schemaField,
            List<QUAVEROSchemaAction> schemaAction,
            String line
        )
        {
            init(schema, schemaRecord, schemaField, schemaAction);
            Line = line;
        }

        //Instantiate
        public QUAVEROParsing(
            QUAVEROSchema schema,
            List<QUAVEROSchemaRecType> schemaRecord,
            List<QUAVEROSchemaField> schemaField,
            List<QUAVEROSchemaAction> schemaAction)
        {
            init(schema, schemaRecord, schemaField, schemaAction);
        }

        /// <summary>
        /// Stores the lists and resets the line state. Fields becomes 20 null slots until a parse
        /// replaces it with an array sized to the line.
        /// </summary>
        public void init(
            QUAVEROSchema schema,
            List<QUAVEROSchemaRecType> schemaRecord,
            List<QUAVEROSchemaField> schemaField,
            List<QUAVEROSchemaAction> schemaAction
        )
        {
            Schema = schema;
            SchemaRecord = schemaRecord;
            SchemaField = schemaField;
            SchemaAction = schemaAction;

            RecType = "";
            Fields = new string[20];
        }

        /// <summary>
        /// Performs a full reset before parsing, so one instance can be reused across schemas.
        /// </summary>
        public void parse
        (
            QUAVEROSchema schema,
            List<QUAVEROSchemaRecType> schemaRecCode,
            List<QUAVEROSchemaField> schemaField,
            List<QUAVEROSchemaAction> schemaAction,
            String line
        )
        {
            init(schema, schemaRecCode, schemaField, schemaAction);
            parse(line);
        }

        public void parse(String line)
        {
            Line = line;

            parse();
        }

        /// <summary>
        /// RecType must be set before the fields are split, because the positional Split takes
        /// SchemaField, which is filtered by RecType.
        /// </summary>
        public void parse()
        {
            //RecType
            if (Schema.StartPos == 0)
            {
                // A StartPos of zero means the schema has no record type column, so every line
                // gets the type "0".
                RecType = "0";
            }
            else if (Schema.LayoutType == CWLBIDs.QUAVEROLayoutType.DELIMITED)
            {
                
                string reg = regExExpression.Replace("<delimiter>", Regex.Escape(Schema.Delimiter));

                var match = Regex.Match(Line, reg);

                if (match.Success)
                {
                    // RecType is the first field the regex matches, whatever StartPos holds. An
                    // empty leading field is skipped, because the unquoted branch of the regex
                    // needs at least one character.
                    RecType = match.Groups["1"].Value;
                }
                else
                {
                    throw new Exception(ParserErr.RecType);
                }
            }
            else
            {
                // A Length of zero gives the empty record type instead of reading the line.
                if (Schema.Length != 0)
                {
                    // StartPos is 1-based; for example start 1 and length 2 need at least 2
                    // characters.
                    if(Schema.StartPos + Schema.Length - 1 <= Line.Length)
                    {
                        // For example, StartPos 1 and Length 1 on the line "6ABC" pass the check
                        // (1 + 1 - 1 = 1 <= 4) and give RecType "6".
                        RecType = Line.Substring((int) Schema.StartPos - 1, (int) Schema.Length);
                    }
                    else
                    {
                        throw new Exception(ParserErr.RecType);
                    }
                        
                }
                else
                {
                    RecType = "";
                }
            }


            //Fields
            if (Schema.LayoutType == CWLBIDs.QUAVEROLayoutType.POSITIONAL)
            {
                
                Fields = Split(Line, SchemaField);
            }
            else //Delimited
            {
                // Delimited fields come back in line order and do not consult SchemaField.
                Fields = Split(Line, Schema.Delimiter);
            }
        }

        /// <summary>
        /// Cuts each field by its 1-based StartPos and its Length in FieldId order, so result index
        /// i holds the i-th enabled field of this record type by FieldId.
        /// </summary>
        internal String[] Split(String line, List<QUAVEROSchemaField> fields)
        {
            List<String> result = new List<String>();

            //Order fields by id
            var fieldsOrdered = from f in fields orderby f.FieldId select f;

            foreach (QUAVEROSchemaField field in fieldsOrdered)
            {
                if (field.StartPos <= line.Length)
                {
                    // A field running past the end of the line is shortened. On a 10-character
                    // line, StartPos 8 and Length 5 give min(5, 10 - 8 + 1) = 3 characters.
                    int length = Math.Min((int)field.Length, line.Length - (int)field.StartPos  + 1) ;
                    result.Add(line.Substring((int)field.StartPos - 1, length));
                }
                else
                {
                    // A field that starts beyond the last character cannot be cut at all.
                    throw new Exception(ParserErr.FieldParse);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns the fields in line order and adds an empty string wherever two delimiters sit
        /// side by side or the line starts or ends with a delimiter. A zero-length line throws from
        /// Substring.
        /// </summary>
        internal String[] Split(String line, string delimiter)
        {
            string reg = regExExpression.Replace("<delimiter>", Regex.Escape(delimiter));

            //handle trailing delimiter
            List<String> result = new List<String>();

            // The regex does not match an empty field before the first delimiter either.
            for (int pos = 0; pos < line.Length && line.Substring(pos, 1) == delimiter; pos++)
            {
                result.Add("");
            }

            // Each match consumes a field and its trailing delimiter, so NextMatch starts at the
            // next field. For example, "A,,B," with "," yields "A", then "" from the loop below,
            // then "B", and then a last "" from the trailing check, four fields in all.
            for (Match x = Regex.Match(line, reg); x.Success; x = x.NextMatch())
            {
                // For a quoted field, group 1 excludes the quotes, so "x,y" in quotes gives x,y
                // with its comma kept.
                result.Add(x.Groups["1"].Value);

                // The regex does not match an empty field between two delimiters, so each such
                // field is added here.
                int nextPos = x.Index + x.Length;
                while (nextPos <
                    line.Length && (line.Substring(nextPos, 1) == delimiter))
                {
                    result.Add("");
                    nextPos++;
                }
            }

            // The regex never matches after a final delimiter, so the empty last field is added
            // here.
            if (line.Substring(line.Length - 1, 1) == delimiter)
            {
                result.Add("");
            }

            return result.ToArray();
        }

        /// <summary>
        /// fieldID is 1-based and selects both the string in Fields and the schema field at the
        /// same position in SchemaField. A null Scale throws from Nullable.Value.
        /// </summary>
        internal decimal GetNumberValue(int fieldID) //uses Field Position
        {
            return GetNumberValue(Fields[fieldID - 1], SchemaField[fieldID - 1].Scale.Value);
        }

        internal decimal GetNumberValue(String fieldString, int scale)
        {
            fieldString = fieldString.Trim();

            if (decimal.TryParse(fieldString, out decimal parseResult))
            {
                // Scale moves the implied decimal point: "12345" with scale 2 gives 123.45.
                // TryParse uses the current culture.
                return (parseResult / (int)Math.Pow(10, scale));
            }
            else
            {
                throw new Exception(ParserErr.NumConvert);
            }
        }

        /// <summary>
        /// Uses the same 1-based lookup as GetNumberValue, but takes the format from the schema
        /// field's DateFormat.
        /// </summary>
        internal DateTime GetDateValue(int fieldID) //uses Field Position
        {
            return GetDateValue(Fields[fieldID - 1], SchemaField[fieldID - 1].DateFormat);
        }

        internal DateTime GetDateValue(String fieldString, String dateFormat)
        {
            fieldString = fieldString.Trim();

            if (dateFormat == CWLBIDs.QUAVERODateFormat.DATEFORMAT00)
            {
                // Uses the current culture and accepts any date form that culture recognises.
                if (DateTime.TryParse(fieldString, out DateTime dateResult))
                {
                    return dateResult;
                }
                else
                {
                    throw new Exception(ParserErr.DateConvert);
                }
            }
            else
            {
                // After trimming, the value must fit the pattern exactly. For MMddyyyy that means
                // eight digits with the month first.
                if (DateTime.TryParseExact(fieldString,
                                            dateFormat,
                                            new System.Globalization.CultureInfo("en-US"),
                                            System.Globalization.DateTimeStyles.None,
                                            out DateTime dateResult))
                {
                    return dateResult;
                }
                else
                {
                    throw new Exception(ParserErr.DateConvert);
                }
            }
        }


    }

}

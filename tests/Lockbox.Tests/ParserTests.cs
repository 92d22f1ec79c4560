/*
 * Checks the lockbox file parser against small schemas built in code. Each parser gets a schema
 * header and a field list, with empty record type and action lists. Parse cuts the record type and
 * then the fields out of one line, by position or by delimiter, and the value helpers turn the cut
 * text into scaled numbers and dates. Failures come out as exceptions whose message is one of the
 * ParserErr texts, which AssertParserError compares.
 */
using System;
using System.Collections.Generic;
using Alvinix.LB.Common;
using Xunit;

namespace Alvinix.LB.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Fields are enabled unless the caller says otherwise.
        /// </summary>
        private static QUAVEROSchemaField Field(string recType, int fieldId, int startPos, int length, bool enabled = true)
            => new QUAVEROSchemaField { RecType = recType, FieldId = fieldId, StartPos = startPos, Length = length, Enabled = enabled };

        private static QUAVEROParsing Parser(QUAVEROSchema schema, params QUAVEROSchemaField[] fields)
            => new QUAVEROParsing(schema, new List<QUAVEROSchemaRecType>(), new List<QUAVEROSchemaField>(fields), new List<QUAVEROSchemaAction>());

        private static QUAVEROParsing Parser() => Parser(new QUAVEROSchema());

        private static void AssertParserError(string expected, Action action)
            => Assert.Equal(expected, Assert.Throws<Exception>(action).Message);

        [Fact]
        public void Positional_CutsEnabledFieldsOfTheRecTypeInFieldIdOrder()
        {
            // Positions count from 1: the record type is the 6 at position 1. Field 1 takes 3
            // characters from position 2 (ABC), field 2 from 5 (DEF), and field 3 from 8 gets only
            // GH. Output follows FieldId, not list order.
            var parser = Parser(
                new QUAVEROSchema { LayoutType = "P", StartPos = 1, Length = 1 },
                Field("6", 2, 5, 3),
                Field("6", 1, 2, 3),
                Field("6", 3, 8, 5),            // runs past the end of the line: cut short
                Field("6", 4, 1, 1, false),     // disabled
                Field("5", 1, 1, 9));           // other record type

            parser.parse("6ABCDEFGH");

            Assert.Equal("6", parser.RecType);
            Assert.Equal(new[] { "ABC", "DEF", "GH" }, parser.Fields);
        }

        [Fact]
        public void Positional_FieldStartingBeyondTheLine_Throws()
        {
            var parser = Parser();

            // ABC has three characters, so a field starting at 4 lies wholly past the end and
            // throws, while one starting inside the line is only cut short.
            AssertParserError(QUAVEROParsing.ParserErr.FieldParse,
                () => parser.Split("ABC", new List<QUAVEROSchemaField> { Field("1", 1, 4, 1) }));
        }

        [Fact]
        public void Delimited_HandlesQuotedEmptyAndTrailingFields()
        {
            var parser = Parser();

            // A quoted field keeps its comma and loses its quotes, consecutive delimiters give
            // empty fields, and a trailing delimiter adds an empty last field, so a,"b,c",,,d,
            // yields six fields.
            Assert.Equal(new[] { "a", "b,c", "", "", "d", "" }, parser.Split("a,\"b,c\",,,d,", ","));
            // Leading delimiters give empty fields too.
            Assert.Equal(new[] { "", "", "a", "" }, parser.Split(",,a,", ","));
            Assert.Equal(new[] { "a", "", "b" }, parser.Split("a||b", "|"));
        }

        [Fact]
        public void RecType_ComesFromTheSchemaLayout()
        {
            // StartPos 2 and Length 2 take 65 out of X65REST.
            var positional = Parser(new QUAVEROSchema { LayoutType = "P", StartPos = 2, Length = 2 });
            positional.parse("X65REST");
            Assert.Equal("65", positional.RecType);

            // In a delimited layout StartPos names the column, 1 being the first, and that column
            // stays in Fields as well.
            var delimited = Parser(new QUAVEROSchema { LayoutType = "D", StartPos = 1, Delimiter = "|" });
            delimited.parse("5|abc|def");
            Assert.Equal("5", delimited.RecType);
            Assert.Equal(new[] { "5", "abc", "def" }, delimited.Fields);

            // The overload that takes the schema lists parses the line as well.
            delimited.parse(new QUAVEROSchema { LayoutType = "D", StartPos = 1, Delimiter = "," }, new List<QUAVEROSchemaRecType>(),
                new List<QUAVEROSchemaField>(), new List<QUAVEROSchemaAction>(), "6,x");
            Assert.Equal("6", delimited.RecType);
            Assert.Equal(new[] { "6", "x" }, delimited.Fields);

            // StartPos 0 means the line has no record type column: RecType becomes 0, and the
            // field from position 1 takes ABC from the very start.
            var noRecTypeColumn = Parser(new QUAVEROSchema { LayoutType = "P", StartPos = 0, Length = 1 }, Field("0", 1, 1, 3));
            noRecTypeColumn.parse("ABCDEF");
            Assert.Equal("0", noRecTypeColumn.RecType);
            Assert.Equal(new[] { "ABC" }, noRecTypeColumn.Fields);
        }

        [Fact]
        public void RecType_LineTooShort_Throws()
        {
            // The record type needs positions 1 and 2, but A has only one character.
            var parser = Parser(new QUAVEROSchema { LayoutType = "P", StartPos = 1, Length = 2 });

            AssertParserError(QUAVEROParsing.ParserErr.RecType, () => parser.parse("A"));
        }

        [Fact]
        public void NumberValue_AppliesScale()
        {
            var parser = Parser();

            // Scale 2 divides the digits by 100, so 12345 becomes 123.45; a letter among the
            // digits throws NumConvert.
            Assert.Equal(123.45m, parser.GetNumberValue("12345", 2));
            AssertParserError(QUAVEROParsing.ParserErr.NumConvert, () => parser.GetNumberValue("12A45", 2));

            // By field position, the scale comes from the schema field.
            var byPosition = Parser(new QUAVEROSchema { LayoutType = "P", StartPos = 1, Length = 1 },
                new QUAVEROSchemaField { RecType = "6", FieldId = 1, StartPos = 2, Length = 5, Scale = 2, Enabled = true });
            byPosition.parse("612345");
            Assert.Equal(123.45m, byPosition.GetNumberValue(1));
        }

        [Fact]
        public void DateValue_DefaultAndExactFormats()
        {
            var parser = Parser();
            var expected = new DateTime(2024, 3, 15);

            // <default> accepts a general date text such as 2024-03-15; an exact format still
            // matches when spaces surround the value.
            Assert.Equal(expected, parser.GetDateValue("2024-03-15", "<default>"));
            Assert.Equal(expected, parser.GetDateValue(" 03152024 ", "MMddyyyy"));
        }

        [Theory]
        [InlineData("not a date", "<default>")]
        [InlineData("13152024", "MMddyyyy")]
        public void DateValue_Invalid_Throws(string value, string format)
        {
            // Text that is no date and month 13 under MMddyyyy both throw DateConvert.
            AssertParserError(QUAVEROParsing.ParserErr.DateConvert, () => Parser().GetDateValue(value, format));
        }
    }
}

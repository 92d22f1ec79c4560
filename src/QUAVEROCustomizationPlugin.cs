/*
 * Acumatica customization plugin that, when the database update runs during publishing, makes sure
 * a numbering with ID LOCKBOX exists. It counts matching Numbering rows and, only when there are
 * none, builds the header and one sequence in a NumberingMaint graph and saves both at once.
 */
using Customization;
using PX.Data;
using PX.Objects.CS;
using System;

namespace Alvinix.LB
{
    public class QUAVEROCustomizationPlugin : CustomizationPlugin
    {
        public override void OnPublished()
        {
            WriteLog("OnPublished Event");
        }

        public override void UpdateDatabase()
        {
            WriteLog("Update Database Event");
            base.UpdateDatabase();

            int? numCount = new PXSelectReadonly<Numbering,
                                Where<Numbering.numberingID, Equal<Required<Numbering.numberingID>>>>(new PXGraph()).Select("LOCKBOX").RowCount;

            // Creation is skipped when a LOCKBOX row already exists, so republishing neither
            // duplicates nor changes it.
            if (numCount == 0)
            {
                var graph = PXGraph.CreateInstance<NumberingMaint>();

                var newNumbering = (Numbering)graph.Header.Cache.CreateInstance();
                newNumbering.NumberingID = "LOCKBOX";
                // Fields are set on the row returned by Insert and pushed back through Update.
                newNumbering = graph.Header.Insert(newNumbering);
                newNumbering.Descr = "Lock Box Number";
                newNumbering.UserNumbering = false;
                newNumbering.NewSymbol = "<NEW>";
                newNumbering = graph.Header.Update(newNumbering);

                var newNumberingSequence = (NumberingSequence)graph.Sequence.Cache.CreateInstance();
                newNumberingSequence = graph.Sequence.Insert(newNumberingSequence);
                newNumberingSequence.StartNbr = "LB000001";
                newNumberingSequence.EndNbr = "LB999999";
                newNumberingSequence.StartDate = new DateTime(1990, 1, 1);
                // LastNbr sits one step below StartNbr, so with NbrStep 1 the first number issued
                // is LB000001.
                newNumberingSequence.LastNbr = "LB000000";
                newNumberingSequence.WarnNbr = "LB999899";
                newNumberingSequence.NbrStep = 1;
                newNumberingSequence = graph.Sequence.Update(newNumberingSequence);
                // One save commits the header and its sequence together.
                graph.Actions.PressSave();

                WriteLog(QUAVEROMessages.QUAVEROCustomizationMessages.SEQUENCE_INSERTED);
            }
        }
    }
}

/*
 * Checks the settings file round trip, parsing and rebuilding of connection strings, and the
 * values returned by sales receipt entry. The settings test rewrites the shipped settings file
 * beside the tests and restores it in a finally block, because other tests read it too.
 */
using System;
using System.IO;
using NUnit.Framework;

namespace Pledge.Tests
{
    /// <summary>Settings, connection strings and the sales receipt's answers.</summary>
    public class RulesTests : DbTest
    {
        [Test]
        public void SettingsAreSavedAndReadBack()
        {
            string file = Path.Combine(TestContext.CurrentContext.TestDirectory, "PledgeForm.xml");
            string shipped = File.ReadAllText(file);
            try
            {
                // Flags come from the shipped file, and an unknown flag name gives null rather
                // than an exception.
                Assert.That(ConfigFile.NamedFlags["UseStoredProceduresIfAvailable"], Is.EqualTo("yes"));
                Assert.That(ConfigFile.NamedFlags["NoSuchFlag"], Is.Null);
                ConfigFile.Year = "2029";
                ConfigFile.PlaySound = false;
                ConfigFile.AddExtraYear(2030);
                ConfigFile.AddExtraYear(2032);
                ConfigFile.Save();

                ReadSettingsAgain();
                Assert.That(ConfigFile.Year, Is.EqualTo("2029"));
                Assert.That(ConfigFile.PlaySound, Is.False);
                Assert.That(ConfigFile.ExtraYears, Is.EqualTo(new[] { 2030, 2032 }));
                Assert.That(ConfigFile.DBConnect, Is.EqualTo(Connect));

                // With no settings file, there is no connection and the year falls back to the
                // current one.
                File.Delete(file);
                ReadSettingsAgain();
                Assert.That(ConfigFile.DBConnect, Is.Null);
                Assert.That(ConfigFile.Year, Is.EqualTo(DateTime.Now.Year.ToString()));
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }

        [Test]
        public void ConnectionStringsAreTakenApartAndPutTogether()
        {
            // An older connection string with a DSN and no driver part still gives every field,
            // with Driver as an empty string.
            DBConnectString old = new DBConnectString("STMT=;OPTION=3;DSN=quavania;UID=pledgeuser;PASSWORD=secret;"
                + "DATABASE=quavania;SERVER=db1;PORT=3306");
            Assert.That(new[] { old.Server, old.Database, old.User, old.Password, old.Driver },
                Is.EqualTo(new[] { "db1", "quavania", "pledgeuser", "secret", "" }));

            DBConnectString parts = new DBConnectString(Connect);
            Assert.That(parts.Driver, Is.EqualTo("MariaDB Unicode"));
            // Rebuilding from the parsed parts gives back the same test connection string.
            Assert.That(new DBConnectString(parts.Server, parts.Database, parts.User, parts.Password, parts.Driver).ToString(),
                Is.EqualTo(Connect));

            Assert.That(new DBConnectString(null).Server, Is.EqualTo(""));
        }

        [Test]
        public void SalesReceiptAnswersAReferenceOrMinusOneWithTheReason()
        {
            File.Delete(Interop.QBFC6.QBSessionManager.ReceiptFile);
            DateTime date = new DateTime(2026, 5, 3);
            Assert.That(new QBLib.SalesReceipt("Berg, Anna", 20m, QBLib.SalesReceipt.PaymentMethodType.Check, 77, date, 2026).Enter(),
                Is.EqualTo(1));
            Assert.That(new QBLib.SalesReceipt("Dahl, Carl", 5m, QBLib.SalesReceipt.PaymentMethodType.Cash, -1, date, 2026).Enter(),
                Is.EqualTo(2));

            int answer = 0;
            // A blank customer name fails with -1 after a message, and no line is written to the
            // file.
            Dialogs dialogs = Dialogs.Run(() => answer = new QBLib.SalesReceipt(" ", 5m,
                QBLib.SalesReceipt.PaymentMethodType.Cash, -1, date, 2026).Enter());
            Assert.That(answer, Is.EqualTo(-1));
            Assert.That(dialogs.Seen, Is.EqualTo(new[] { "Reference not found entering receipt for  " }));
            Assert.That(File.ReadAllLines(Interop.QBFC6.QBSessionManager.ReceiptFile).Length, Is.EqualTo(2));
        }
    }
}

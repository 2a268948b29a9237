/*
 * Test scaffolding shared by the form tests. A base class's setup reloads the settings, points
 * them at a local test database and deletes every donation, envelope and donor row, and its
 * teardown disposes every open form. Static helpers run SQL with positional parameters, reach
 * private fields and handlers of forms by reflection, and read printouts back as text. Dialogs.Run
 * runs an action while a Windows Forms timer answers each modal window the action opens, which is
 * how tests get past message boxes and child forms without a user.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Windows.Forms;
using NUnit.Framework;
using Pledge;

[assembly: Apartment(System.Threading.ApartmentState.STA)]

namespace Pledge.Tests
{
    /// <summary>Points the program at the test database, emptied before each test.</summary>
    public class DbTest
    {
        /// <summary>
        /// Used both for the helpers' own queries and, once set into ConfigFile.DBConnect, for the
        /// program's.
        /// </summary>
        public const string Connect = "Driver={MariaDB Unicode};Server=localhost;Database=pledgetest;"
            + "Uid=pledgeuser;Pwd=pledgepass;Option=3";
        /// <summary>
        /// Read once when the class is first used, so every test in one run uses the same year,
        /// even across New Year's midnight.
        /// </summary>
        protected static readonly int ThisYear = DateTime.Now.Year;

        [SetUp]
        public void EmptyDatabase()
        {
            // settings are read afresh from the shipped file, then pointed at the test database
            ReadSettingsAgain();
            // Flags and the year changed by an earlier test go away with the old document, so each
            // test starts from the shipped values plus these two.
            ConfigFile.DBConnect = Connect;
            ConfigFile.Year = ThisYear.ToString();
            Exec("DELETE FROM pledgedonations");
            Exec("DELETE FROM envelopes");
            Exec("DELETE FROM pledgers");
        }

        [TearDown]
        public void CloseForms()
        {
            // Disposing a form removes it from Application.OpenForms, so the forms are copied to a
            // list first. Changing the collection while walking it would break the enumeration.
            foreach (Form form in new List<Form>(Application.OpenForms.Cast()))
                form.Dispose();
        }

        /// <summary>
        /// ODBC markers are positional question marks, so parameters go in unnamed, in the order
        /// given. Each call opens and closes its own connection and returns the first column of the
        /// first row, or null when no row comes back.
        /// </summary>
        public static object Scalar(string sql, params object[] values)
        {
            using (OdbcConnection conn = new OdbcConnection(Connect))
            {
                conn.Open();
                OdbcCommand command = new OdbcCommand(sql, conn);
                foreach (object value in values)
                    command.Parameters.AddWithValue("", value);
                return command.ExecuteScalar();
            }
        }

        public static void Exec(string sql, params object[] values)
        {
            Scalar(sql, values);
        }

        /// <summary>Adds a donor holding the envelope in the year; returns the donor's id.</summary>
        public static int AddDonor(string name, object weekly, int envelope, int year, string qbname = null)
        {
            // A null weekly amount or qbname goes in as DBNull.Value, so the column gets SQL NULL.
            // qbname is cast to object so that ?? can choose between a string and DBNull.
            Exec("INSERT INTO pledgers (name, weeklyAmount, qbname) VALUES (?, ?, ?)",
                name, weekly ?? DBNull.Value, (object)qbname ?? DBNull.Value);
            // Takes the highest id as the new donor's. This holds while ids grow with each insert
            // and no other insert runs in between.
            int id = Convert.ToInt32(Scalar("SELECT MAX(id) FROM pledgers"));
            Exec("INSERT INTO envelopes (pledgerId, envelopeNum, year) VALUES (?, ?, ?)", id, envelope, year);
            return id;
        }

        /// <summary>
        /// Reaches ConfigFile's private static settings document. ReadSettingsAgain and SetFlag
        /// both rely on the field having exactly this name.
        /// </summary>
        private static readonly FieldInfo Settings = typeof(ConfigFile).GetField("_doc",
            BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>Drops the settings read in, so that the next use reads the file again.</summary>
        public static void ReadSettingsAgain()
        {
            Settings.SetValue(null, null);
        }

        /// <summary>Sets a named flag in the settings read in.</summary>
        public static void SetFlag(string name, string value)
        {
            // The document must already be loaded and must hold a Flag element of that name;
            // otherwise the cast or the assignment throws. The name is spliced straight into the
            // XPath, so it must not contain a quote.
            XmlDocument doc = (XmlDocument)Settings.GetValue(null);
            ((XmlElement)doc.SelectSingleNode("/settings/Flag[@name='" + name + "']")).InnerText = value;
        }

        public static PledgeForm NewPledgeForm()
        {
            PledgeForm form = new PledgeForm();
            form.Show();
            return form;
        }

        /// <summary>Types the envelope number and presses Show.</summary>
        public static void ShowDonor(PledgeForm form, string envelope)
        {
            Get<TextBox>(form, "idTxtBx").Text = envelope;
            Click(form, "showBtn_Click");
        }

        /// <summary>
        /// Runs a print, answering the print dialog with OK, and gives the text of the PDF that the
        /// CUPS-PDF printer wrote.
        /// </summary>
        public static string Printed(Action print)
        {
            // Print jobs are expected in ~/PDF, as a CUPS-PDF printer writes them. Old PDFs are
            // removed first, so the first file found belongs to this print.
            string dir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            if (Directory.Exists(dir))
                foreach (string old in Directory.GetFiles(dir, "*.pdf"))
                    File.Delete(old);
            Dialogs.Run(print);
            // Polls every 100 ms for up to 300 rounds, about 30 seconds. A file without the %%EOF
            // trailer is still being written, so the loop keeps waiting.
            for (int i = 0; i < 300; i++)
            {
                Thread.Sleep(100);
                string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.pdf") : new string[0];
                if (files.Length == 0 || !File.ReadAllText(files[0]).Contains("%%EOF"))
                    continue;
                // pdftotext with -layout and - as the output name writes the text to standard
                // output, with a form feed after each page.
                Process pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + files[0] + "\" -")
                    { UseShellExecute = false, RedirectStandardOutput = true });
                string text = pdftotext.StandardOutput.ReadToEnd();
                pdftotext.WaitForExit();
                return text;
            }
            // Assert.Fail throws, so the null below is never returned.
            Assert.Fail("nothing was printed");
            return null;
        }

        public static T Get<T>(object o, string field)
        {
            // GetField does not see private fields declared on a base class, so the search climbs
            // the type chain. A name found nowhere runs past object, where BaseType is null, and
            // the next lookup throws.
            for (Type type = o.GetType(); ; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (info != null)
                    return (T)info.GetValue(o);
            }
        }

        public static object Call(object o, string method, params object[] args)
        {
            try
            {
                // Unwraps TargetInvocationException so the test sees the handler's own exception.
                // A method name that is not found gives null here, and the Invoke call then
                // throws.
                return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public
                    | BindingFlags.Instance).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static object Prop(object o, string property)
        {
            return o.GetType().GetProperty(property, BindingFlags.NonPublic | BindingFlags.Public
                | BindingFlags.Instance).GetValue(o, null);
        }

        /// <summary>Calls a Click handler the way its control does.</summary>
        public static void Click(object form, string handler)
        {
            // The sender is null and the arguments empty, so a handler that reads its sender gets
            // nothing from it.
            Call(form, handler, null, EventArgs.Empty);
        }
    }

    public static class FormsExtensions
    {
        /// <summary>
        /// FormCollection enumerates only as object, so this yields typed forms for the
        /// List&lt;Form&gt; copies.
        /// </summary>
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form form in forms)
                yield return form;
        }
    }

    /// <summary>
    /// Answers the modal dialogs that an action opens, in order, as a user would, and keeps what
    /// each said: a message box's text, else the dialog's type name.
    /// </summary>
    public class Dialogs
    {
        public List<string> Seen = new List<string>();

        /// <summary>
        /// This works only because the action opens its dialogs modally. ShowDialog runs a message
        /// loop on the test thread, and this timer ticks inside that loop.
        /// </summary>
        public static Dialogs Run(Action action, params Action<Form>[] answers)
        {
            Dialogs dialogs = new Dialogs();
            Queue<Action<Form>> queue = new Queue<Action<Form>>(answers);
            List<Form> answered = new List<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            // On each 50 ms tick, every modal, visible form not yet handled is answered once. The
            // answered list keeps a form that is still closing from being answered again on the
            // next tick.
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (!form.Modal || !form.Visible || answered.Contains(form))
                        continue;
                    answered.Add(form);
                    // msgbox_text is a private field of the message box's own form type. A form
                    // without it is recorded by its type name.
                    FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    dialogs.Seen.Add(text != null ? (string)text.GetValue(form) : form.GetType().Name);
                    try
                    {
                        // Answers are used in the order the dialogs appear. Once they run out,
                        // each further dialog is closed with OK.
                        if (queue.Count > 0)
                            queue.Dequeue()(form);
                        else
                            form.DialogResult = DialogResult.OK;
                    }
                    catch (Exception e)
                    {
                        // A failing answer is recorded with its exception and the form is
                        // disposed, so ShowDialog returns and the action can finish instead of
                        // waiting for input.
                        dialogs.Seen.Add(e.ToString());
                        form.Dispose();
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopped in finally, so an action that throws leaves no timer running to answer
                // later dialogs.
                timer.Stop();
                timer.Dispose();
            }
            return dialogs;
        }

        /// <summary>
        /// Setting DialogResult on a modal form closes it with that result.
        /// </summary>
        public static void Yes(Form form) { form.DialogResult = DialogResult.Yes; }
        public static void No(Form form) { form.DialogResult = DialogResult.No; }
    }
}

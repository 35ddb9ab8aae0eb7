/*
 * Tests the mapping between visitor fields and CRM record attributes in both directions, using
 * in-memory objects only. EntityMapping's InvertMapping, FE and VE run on hand-built Entity
 * objects and blank visitors. ContactToEntity and EntityToContact run on an MSD2011 instance. Each
 * visitor comes from BlankVisitor, so every test starts from its defaults.
 */
using System;
using Microsoft.Xrm.Sdk;
using WOClientPlugin;
using Xunit;

// Mono's runtime now and then crashes when two test classes start at once: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MSCRM2011.Tests
{
    /// <summary>The field mappings between the chat client's visitors and CRM records.</summary>
    public class MappingTests
    {
        /// <summary>
        /// Builds a new MSD2011 each time, so no field set in one test carries into another.
        /// </summary>
        private static tpVisitorContact Visitor()
        {
            return new MSD2011().BlankVisitor();
        }

        [Fact]
        public void InvertMapping_SkipsTemplatesAndMapsAttributesBackToFields()
        {
            MSD2011.EntityMapping M = new MSD2011.EntityMapping();
            M["friendlyname"] = "~{firstname} {lastname}";
            M["email"] = "emailaddress1";

            // A value that starts with a tilde is a template. The test expects it left out of the
            // inverse, so looking it up gives an empty string and the email pair is the single
            // key.
            MSD2011.EntityMapping I = M.InvertMapping();

            Assert.Equal("email", I["emailaddress1"]);
            Assert.Equal("", I["~{firstname} {lastname}"]);
            Assert.Single(I.Keys());
        }

        [Fact]
        public void FE_FillsTemplatesAndFallsBackToTheDefault()
        {
            MSD2011.EntityMapping M = new MSD2011.EntityMapping();
            Entity E = new Entity("contact");
            E["firstname"] = "Jo";
            E["telephone1"] = "555";

            // Template fields are filled from the entity. The missing lastname becomes empty,
            // which leaves the trailing space in "Jo ". A tilde value with no braces comes back as
            // its bare text.
            Assert.Equal("Jo ", M.FE(E, "~{firstname} {lastname}"));
            Assert.Equal("case", M.FE(E, "~case"));
            Assert.Equal("555", M.FE(E, "telephone1", "x"));
            // A plain attribute missing from the entity gives the default. An empty name with a
            // null default is expected to give an empty string, not null.
            Assert.Equal("x", M.FE(E, "fax", "x"));
            Assert.Equal("", M.FE(E, "", null));
        }

        [Fact]
        public void VE_SplitsTheNameAndFillsTemplatesFromVisitorFields()
        {
            MSD2011.EntityMapping M = new MSD2011.EntityMapping();
            tpVisitorContact V = Visitor();
            V.FriendlyName = "Mary Ann Smith";
            V.Domain = "example.com";

            // The name is split into words: firstname takes the first and lastname the last, so
            // "Ann" is dropped. The field name matches whatever its case.
            Assert.Equal("Mary", M.VE(V, "firstname"));
            Assert.Equal("Smith", M.VE(V, "LastName"));
            Assert.Equal("Visitor on website example.com", M.VE(V, "~Visitor on website {domain}"));
            // An unset email and an unknown field name both fall back to the default.
            Assert.Equal("none", M.VE(V, "email", "none"));
            Assert.Equal("none", M.VE(V, "nosuchfield", "none"));
        }

        [Fact]
        public void ContactToEntity_CreatesALeadForAVisitorWithoutType()
        {
            MSD2011 MSD = new MSD2011();
            tpVisitorContact V = Visitor();
            V.FriendlyName = "Jo Lee";
            V.Email = "jo@example.com";
            V.Domain = "example.com";

            // V is passed by ref because the call sets its CRMType; a visitor with no type is
            // expected to become a lead.
            Entity E = MSD.ContactToEntity(ref V);

            Assert.Equal("lead", V.CRMType);
            Assert.Equal("lead", E.LogicalName);
            Assert.Equal("Jo", E["firstname"]);
            Assert.Equal("Lee", E["lastname"]);
            Assert.Equal("jo@example.com", E["emailaddress1"]);
            Assert.Equal("Visitor on website example.com", E["subject"]);
            // With no CRMID no id attribute is written, and the description attribute is left off
            // rather than stored empty.
            Assert.False(E.Contains("leadid"));
            Assert.False(E.Contains("description"));
        }

        [Fact]
        public void EntityToContact_ReadsTheMappedRecordAndStartsAfreshOnAnotherId()
        {
            MSD2011 MSD = new MSD2011();
            Guid Id = Guid.NewGuid();
            Entity Case = new Entity("incident");
            Case["incidentid"] = Id;
            Case["title"] = "Printer broken";
            Case["ticketnumber"] = "CAS-1";
            tpVisitorContact V = Visitor();
            V.CRMID = Guid.NewGuid().ToString();
            V.Email = "old@example.com";

            // The visitor's CRMID differs from the case's id, so the result is expected to come
            // from the record alone. The old email is cleared, the title becomes FriendlyName and
            // the ticket number lands in PostalCode.
            tpVisitorContact R = MSD.EntityToContact(Case, V);

            Assert.Equal("case", R.CRMType);
            Assert.Equal(Id.ToString(), R.CRMID);
            Assert.Equal("Printer broken", R.FriendlyName);
            Assert.Equal("CAS-1", R.PostalCode);
            Assert.Equal("", R.Email);
        }
    }
}

namespace Nordevia.DiagSuite.Validation.Rules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// The rules a settings set changes from their defaults; it is saved inside the set in
    /// SettingsBlock.xml and read back into a ValidationRuleBase.
    /// </summary>
    [Serializable]
    public class ValidationRuleDatabase
    {
        #region Constructors and Destructors

        public ValidationRuleDatabase()
        {
            this.Rules = new List<ValidationResultTemplate>();
        }

        #endregion

        #region Properties

        [XmlElement("Rule")]
        public List<ValidationResultTemplate> Rules { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Copies every template, so changing the copy leaves this database as it is.
        /// </summary>
        public ValidationRuleDatabase Clone()
        {
            return new ValidationRuleDatabase
            {
                Rules = this.Rules.Select(rule => new ValidationResultTemplate(rule.Rule, rule.Status, rule.Message, rule.IsEnabled)).ToList()
            };
        }

        #endregion
    }
}

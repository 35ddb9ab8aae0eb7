/*
 * Produces FDT parameter documentation over the data access and subscription services that belong
 * to the adapter port passed in. A finished document is delivered into the SequenceContext carried
 * by a FunctionHandle, as that sequence's result, together with the result code. Progress reports
 * are dropped, and a menu item passes the check when its Validity is true.
 */
using System;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Extension.Modules.FDT;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Service.Application.UserInteraction.FunctionExecutionService.Utilities;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
	[Serializable]
	public class FDTParameterDocumentation : FDTDocumentation
	{

        /// <summary>
        /// Links a documentation request to the sequence waiting for it. The `new` modifier hides
        /// an inherited member of the same name.
        /// </summary>
        [Serializable]
        public new class FunctionHandle : FunctionHashHandle
		{
			private SequenceContext _Context;

			public FunctionHandle(SequenceContext context)
			{
				_Context = context;
			}
			public SequenceContext Context
			{
				get { return _Context; }
			}
		}

        private FDTParameterAdapter _Port;
        /// <summary>
        /// Both services are read from the port on every access, not cached, so they follow
        /// whatever the port currently holds.
        /// </summary>
        protected override IDataAccessServer DataAccess
        {
            get { return _Port.DataAccess; }
        }
        protected override IBaseSubscriptionServer BaseSubscription
        {
            get { return _Port.BaseSubscription; }
        }

		public FDTParameterDocumentation(FDTParameterAdapter port)
            : base(port) 
        {
            _Port = port;
        }

        protected override void DocumentNotification(
            CoDIAException code, 
            FunctionInstanceHandle handle, 
            XMLDocument document)
        {
            // Only handles of this nested type receive the document. For any other handle the
            // notification is ignored. The result array holds the document text as its only
            // element.
            if (handle is FDTParameterDocumentation.FunctionHandle)
            {
                ((FDTParameterDocumentation.FunctionHandle)handle).Context
                    .SetSequenceResult(code, new object[] { document.ToString() });
            }
        }

        protected override void ProgressNotification(FunctionInstanceHandle handle, uint mul, uint div)
        {
        }

        /// <summary>
        /// A menu item is accepted exactly when its Validity flag is set.
        /// </summary>
        protected override bool Check(MenuListItem item)
        {
            return item.Validity;
        }
    }
}

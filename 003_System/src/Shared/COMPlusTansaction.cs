using System;
using System.EnterpriseServices;

namespace Shared
{

	/// <summary>
	/// Cleanly handle COM+ Transactional Context
	/// 
	/// the transaction may have been explicitly requested or due to transaction promotion 
	/// in the previous .NET standard transaction mechinism.
	/// 
	/// Inside a using block start a new transaction if one wasn't already started, or join
	/// the existing transaction. If no COM+ transaction exist, the class creates a Transactional
	/// ServiceDomain.
	/// 
	/// As long as you make sure that SetComplete is called ASAP when leaving the code block
	/// everything should be as explicit as using "Manual Transactions" while having less code to write. :)
	/// </summary>
	public class COMPlusTansaction : IDisposable
	{
		private bool usesStartedTransaction = false;
		/// <summary>
		/// Defaults to abort, so disposing without calling SetComplete rolls the work back.
		/// </summary>
		private bool abortTransaction = true; // false would SetComplete();

		// CM+ requires a context enter and requires a context aware thread!


		/// <summary>
		/// create or join a transaction if one already exists
		/// </summary>
		public COMPlusTansaction()
		{
			if(ContextUtil.IsInTransaction)
			{
				// Joined an existing transaction: this instance never votes commit and never
				// leaves the domain, since the outer owner does both.
				usesStartedTransaction = true;
			}
			else
			{
				ServiceConfig config = new ServiceConfig(); 
				config.Transaction = TransactionOption.RequiresNew;
				// Entered only here, and left in Dispose under the same flag, so each Enter is
				// paired with one Leave.
				ServiceDomain.Enter(config);
			
			}
		}


		/// <summary>
		/// if the transactional code successfully compleated. Commits the changes
		/// </summary>
		public void SetComplete()
		{
			abortTransaction = false;
		}

		/// <summary>
		/// destructor. Just in case the using block is not honored this ensures that the
		/// servicedomain is left!
		/// </summary>
		~COMPlusTansaction()
		{
			Dispose(false);
		}


		void IDisposable.Dispose()
		{
			Dispose(true);
			// Skips the finalizer so the domain is not left a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// handle the transaction state also clean up the services
		/// </summary>
		/// <param name="calledExplicitely">if called explicitely commit or abort the transaction, in both cases leave the ServiceDomain if we started it</param>
		protected virtual void Dispose(bool calledExplicitely)
		{
			// When run from the finalizer, no vote is cast and only the domain is left.
			if( (calledExplicitely) && (ContextUtil.IsInTransaction))
			{
				// abortTransaction if code was not declared as successfull
				if(abortTransaction)
					ContextUtil.SetAbort();
				else	 // ok all went well, so we only commit if we actually started the transaction
					if( ! usesStartedTransaction)
						ContextUtil.SetComplete();
			}
			// Leave servicedomain just if we did started the transaction
			if( ! usesStartedTransaction)
				ServiceDomain.Leave();
		}
	}
}

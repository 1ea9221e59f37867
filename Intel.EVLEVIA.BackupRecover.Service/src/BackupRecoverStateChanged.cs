/*
 * Declares an assembly-internal callback type with no parameters or result, so handlers receive no
 * change details.
 */
using System.ComponentModel.Composition;

using Intel.EVLEVIA.BackupRecover.Common;
using Intel.EVLEVIA.PCHealthCenter.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.BackupRecover.Service
{
    internal delegate void BackupRecoverStateChanged();

}

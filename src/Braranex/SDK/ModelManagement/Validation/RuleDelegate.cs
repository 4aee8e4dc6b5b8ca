/*
 * Validation rule returning whether it passed, with an error message passed out.
 */
namespace Braranex.SDK.ModelManagement.Validation
{
    public delegate bool RuleDelegate(out string errorMessage);
}

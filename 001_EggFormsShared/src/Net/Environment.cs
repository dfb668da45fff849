/*
 * Names the deployment environments, from development and several QA variants to staging and
 * production.
 */
namespace Egg.Forms.Shared.Net
{
    public enum Environment
    {
        Development,
        QaOperations,
        QaExperience,
        QaLogistics,
        QaInfra,
        Qa1,
        Qa2,
        Qa3,
        Production,
        Staging
    }
}

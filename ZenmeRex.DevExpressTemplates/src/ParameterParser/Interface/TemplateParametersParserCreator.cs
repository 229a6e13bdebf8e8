/*
 * Hands out a new TemplateParametersParser behind the ITemplateParametersParser interface on each
 * call.
 */
namespace ZenmeRex.DevExpressTemplates.ParameterParser.Interface
{
    public class TemplateParametersParserCreator
    {
        public ITemplateParametersParser CreateTemplateParametersParser()
        {
            return new TemplateParametersParser();
        }
    }
}

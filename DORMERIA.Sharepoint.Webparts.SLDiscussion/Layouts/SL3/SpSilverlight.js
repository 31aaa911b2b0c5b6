// Puts the Silverlight object for the app at source, with its init params, into the element
// whose id is name. Needs the Silverlight SDK's Silverlight.js on the page.
function createSL(name, width, height, source, initParams) {
    Silverlight.createObject(source, document.getElementById(name), name + "Object",
        { width: width || "100%", height: height || "100%", version: "3.0.40624.0" },
        {}, initParams, null);
}

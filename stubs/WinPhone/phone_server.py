#!/usr/bin/env python3
"""Stand-in for a Windows Phone's HTTP service (028_A talks to it with JSON over HTTP, port 10179).

usage: phone_server.py DATA_DIR [HOST] [PORT]     (defaults: 127.0.0.1 10179)

Answers each GET with the JSON file that DATA_DIR holds at the request's path, query left out:
GET /api/sys/deviceinfo?format=json answers DATA_DIR/api/sys/deviceinfo.json. A path with no file
gets 404. It serves only what the files hold; nothing is made up. Ctrl-C (or SIGTERM) stops it.
"""
import http.server, json, os, sys, urllib.parse


def main():
    if len(sys.argv) < 2:
        sys.exit(__doc__)
    root = os.path.abspath(sys.argv[1])
    host = sys.argv[2] if len(sys.argv) > 2 else '127.0.0.1'
    port = int(sys.argv[3]) if len(sys.argv) > 3 else 10179

    class Handler(http.server.BaseHTTPRequestHandler):
        def do_GET(self):
            path = urllib.parse.urlsplit(self.path).path.strip('/')
            file = os.path.abspath(os.path.join(root, path + '.json'))
            if not file.startswith(root + os.sep) or not os.path.isfile(file):
                self.send_error(404)
                return
            with open(file, 'rb') as f:
                body = f.read()
            json.loads(body)  # a data file that is no JSON is an error of the data, not an answer
            self.send_response(200)
            self.send_header('Content-Type', 'application/json; charset=utf-8')
            self.send_header('Content-Length', str(len(body)))
            self.end_headers()
            self.wfile.write(body)

        def log_message(self, *args):
            pass

    server = http.server.HTTPServer((host, port), Handler)
    print(f'serving {root} on http://{host}:{port}/', flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == '__main__':
    main()
